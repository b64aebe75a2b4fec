namespace Bridaza.Transmit.UI.Properties
{
    /// <summary>
    /// Strongly typed access to the program's images.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Bridaza.Transmit.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap rz_logo1
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("rz_logo1");
            }
        }
    }
}
