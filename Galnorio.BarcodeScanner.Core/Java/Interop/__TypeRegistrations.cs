/*
 * Lets the Android runtime's TypeManager map Java class names in one package to .NET types.
 * RegisterPackages hands TypeManager a converter that builds a name table on first use, finds the
 * paired .NET type name and resolves it with Type.GetType.
 */
using System;
using Android.Runtime;

namespace Java.Interop {

	class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			// The package array and converter array are matched by index, so each added package
			// needs its converter at the same position.
			TypeManager.RegisterPackages (
					new string[]{ "me/cydavia/barcodescanner/core" },
					new Converter<string, Type>[]{
						lookup_me_cydavia_barcodescanner_core_package,
					}
			);
		}

		private static string[] package_me_cydavia_barcodescanner_core_mappings = null;

		private static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// An unknown Java name, or a name Type.GetType cannot resolve, yields null.
			return type == null ? null : System.Type.GetType (type);
		}

		private static Type lookup_me_cydavia_barcodescanner_core_package (string klass)
		{
			// Each entry pairs a slash-separated Java class name with a .NET type name, split by a
			// colon.
			if (package_me_cydavia_barcodescanner_core_mappings == null)
				package_me_cydavia_barcodescanner_core_mappings = new string[]{
						"me/cydavia/barcodescanner/core/BarcodeScannerView:Cydavia.BarcodeScannerLib.Core.BarcodeScannerView",
						"me/cydavia/barcodescanner/core/CameraHandlerThread:Cydavia.BarcodeScannerLib.Core.CameraHandlerThread",
						"me/cydavia/barcodescanner/core/CameraPreview:Cydavia.BarcodeScannerLib.Core.CameraPreview",
						"me/cydavia/barcodescanner/core/CameraUtils:Cydavia.BarcodeScannerLib.Core.CameraUtils",
						"me/cydavia/barcodescanner/core/CameraWrapper:Cydavia.BarcodeScannerLib.Core.CameraWrapper",
						"me/cydavia/barcodescanner/core/DisplayUtils:Cydavia.BarcodeScannerLib.Core.DisplayUtils",
						"me/cydavia/barcodescanner/core/ViewFinderView:Cydavia.BarcodeScannerLib.Core.ViewFinderView",
				};
			return Lookup (package_me_cydavia_barcodescanner_core_mappings, klass);
		}
	}
}
