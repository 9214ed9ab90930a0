using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Drarotro.Wordpress.Integration")]
[assembly: AssemblyDescription("Integração do ERP com WooCommerce, Intranet e ICP")]
[assembly: AssemblyProduct("Drarotro.Wordpress.Integration")]
[assembly: ComVisible(true)]
[assembly: Guid(Drarotro.Wordpress.Integration.Guids.Assembly)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
