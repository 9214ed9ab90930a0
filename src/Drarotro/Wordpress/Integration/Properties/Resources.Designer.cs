namespace Drarotro.Wordpress.Integration.Properties
{
    /// <summary>
    /// The strongly typed access to Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Drarotro.Wordpress.Integration.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Melribex_XS
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Melribex_XS"); }
        }
    }
}
