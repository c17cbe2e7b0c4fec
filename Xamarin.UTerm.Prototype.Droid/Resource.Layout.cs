#pragma warning disable 1591

namespace Xamarin.UTerm.Prototype.Droid {
	
	
	public partial class Resource {
		
		public class Layout {
			
			// aapt resource value: 0x7f0c0000
			public const int Tabbar = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int Toolbar = 2131492865;
			
			private Layout() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f100000
			public const int MainTheme = 2131755008;
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
