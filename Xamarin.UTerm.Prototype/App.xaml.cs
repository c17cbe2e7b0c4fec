/*
 * Builds the app's one page: the constructor registers the settings implementation, resolves it
 * back through the dependency service, and opens a web view page on its launch URL with the
 * bundled icon. Start and resume each log an analytics event when analytics is enabled.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Infrastructure.WebViewApp;
using Xamarin.UTerm.Prototype.Settings;

namespace Xamarin.UTerm.Prototype
{
	public partial class App : Xamarin.Forms.Application
	{
		public App()
		{
			InitializeComponent();
			global::Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, WindowSoftInputModeAdjust.Resize);

			// Registration has to come before the Get below, or Get has no implementation to
			// return.
			DependencyService.Register<IAppSettings, AppSettings>();

			var appSettings = DependencyService.Get<IAppSettings>();

			var url = appSettings.LaunchUrl;
			MainPage = new WebViewPage(url, global::Xamarin.UTerm.Prototype.Properties.Resources.icon);
		}

		#region App Lifecycle

		protected override void OnStart()
		{
			// Runs off the lifecycle thread and is not awaited, so the enabled check cannot delay
			// startup.
			_ = Task.Run(async () =>
			{
				if (await Analytics.IsEnabledAsync())
				{
					Analytics.TrackEvent("App.Start");
				}
			});
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
			_ = Task.Run(async () =>
			{
				if (await Analytics.IsEnabledAsync())
				{
					Analytics.TrackEvent("App.Resume");
				}
			});
		}

		#endregion
	}
}
