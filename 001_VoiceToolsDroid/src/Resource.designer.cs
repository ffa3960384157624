#pragma warning disable 1591

namespace VoiceTools.Droid {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Layout
		{
			// aapt resource value: 0x7f0c0000
			public const int Tabbar = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int Toolbar = 2131492865;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Mipmap
		{
			// aapt resource value: 0x7f0d0000
			public const int icon = 2131558400;
			
			private Mipmap()
			{
			}
		}
		
		public partial class String
		{
			// aapt resource value: 0x7f100000
			public const int app_name = 2131755008;
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			// aapt resource value: 0x7f110000
			public const int MainTheme = 2131820544;
		}

		public partial class Xml
		{
			// aapt resource value: 0x7f120000
			public const int image_share_filepaths = 2131886080;
			
			// aapt resource value: 0x7f120001
			public const int network_security_config = 2131886081;
			
			// aapt resource value: 0x7f120002
			public const int remoteconfig = 2131886082;
			
			// aapt resource value: 0x7f120003
			public const int standalone_badge = 2131886083;
			
			// aapt resource value: 0x7f120004
			public const int standalone_badge_gravity_bottom_end = 2131886084;
			
			// aapt resource value: 0x7f120005
			public const int standalone_badge_gravity_bottom_start = 2131886085;
			
			// aapt resource value: 0x7f120006
			public const int standalone_badge_gravity_top_start = 2131886086;
			
			// aapt resource value: 0x7f120007
			public const int standalone_badge_offset = 2131886087;
			
			// aapt resource value: 0x7f120008
			public const int xamarin_essentials_fileprovider_file_paths = 2131886088;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
		
		public partial class Styleable
		{
			
			private Styleable()
			{
			}
		}

	}
}
#pragma warning restore 1591
