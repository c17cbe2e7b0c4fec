/*
 * Receiver for the system DownloadManager's download-complete broadcast. It acts only on ids that
 * the download service has recorded in FileDownloadRequestIds. For such an id it queries
 * DownloadManager for the row, opens the file through the download service when the status is
 * successful and a local URI exists, and hides the loading indicator. The finally block removes
 * each handled id from the set, so a repeated broadcast for it is ignored. Any exception is
 * reported with a toast and crash tracking.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Infrastructure.Services.Download;
using Xamarin.Infrastructure.Services.Loading;
using Xamarin.Infrastructure.Services.Platform;
using Xamarin.Infrastructure.Services.Texts;

namespace Xamarin.Infrastructure.WebViewApp.Android
{
	[BroadcastReceiver]
	[IntentFilter(new[] { DownloadManager.ActionDownloadComplete })]
	public class DownloadCompleteBroadcastReceiver : BroadcastReceiver
	{
        #region Fields

        private readonly IPlatformService _platformService;
        private readonly IDownloadService _downloadService;
        private readonly ILoadingIndicator _loadingIndicator;
        #endregion

        #region Constructor

        public DownloadCompleteBroadcastReceiver()
        {
            _platformService = DependencyService.Get<IPlatformService>();
            _downloadService = DependencyService.Get<IDownloadService>();
            _loadingIndicator = DependencyService.Get<ILoadingIndicator>();
        }
        #endregion

        #region Methods
        public override void OnReceive(Context context, Intent intent)
		{
			// Zero stands for no id: GetLongExtra falls back to it when the extra is missing, and
			// both the early return and the finally block skip it.
			long? fileDownloadRequestId = 0;
			try
			{
				fileDownloadRequestId = intent?.GetLongExtra(DownloadManager.ExtraDownloadId, 0);
				// Unrecorded ids return here without touching the loader.
				if (!fileDownloadRequestId.HasValue || fileDownloadRequestId == 0 ||
                    !_downloadService.FileDownloadRequestIds.Contains(fileDownloadRequestId.Value))
                    return;

                var manager = (DownloadManager)global::Android.App.Application.Context.GetSystemService(Context.DownloadService);
                using (var query = new DownloadManager.Query())
                {
                    query.SetFilterById(fileDownloadRequestId.Value);
                    var cursor = manager?.InvokeQuery(query);
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        var status = cursor.GetInt(cursor.GetColumnIndex(DownloadManager.ColumnStatus));
                        var file = cursor.GetString(cursor.GetColumnIndex(DownloadManager.ColumnLocalUri));
                        var mimeType = cursor.GetString(cursor.GetColumnIndex(DownloadManager.ColumnMediaType));

                        // A failed or pending status, or a missing local URI, skips opening the
                        // file but still reaches HideLoader below.
                        if (status == (int)DownloadStatus.Successful && file != null)
                        {
                            _downloadService.OpenFileFromStorage(file, mimeType);
                        }
                    }
                    cursor?.Close();
                }
                _loadingIndicator.HideLoader();
            }
			catch (Exception ex)
			{
                _platformService.ShowToastNotification(DownloadTexts.FileDownloadErrorMessage, false);
                Crashes.TrackError(ex);
                _loadingIndicator.HideLoader();
            }
            finally
            {
                if (fileDownloadRequestId.HasValue && fileDownloadRequestId != 0 &&
                    _downloadService.FileDownloadRequestIds.Contains(fileDownloadRequestId.Value))
                    _downloadService.FileDownloadRequestIds.Remove(fileDownloadRequestId.Value);
            }
        }

        #endregion


    }
}
