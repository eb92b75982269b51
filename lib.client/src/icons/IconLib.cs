using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;
using lib.util;

namespace lib.icons
{
    /// <summary>
    /// To simplify and speeding the loading GUI model, we use excel combine with LibToolIcon to generate embedded resource icons.
    /// This class helps the UIs icons during loading GUI, please check client manual for further more information
    /// All icons locates in this namespace.
    /// </summary>
    public class IconLib : IIconLib
    {
        /// <summary>
        /// constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IconLib()
        {
        }

        /// <summary>
        /// print debug string
        /// </summary>
        /// <param name="a_msg"></param>
        /// <param name="a_param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// get ICON data stream by file name
        /// </summary>
        /// <param name="a_file"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream getIconFile(string a_file)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType().Namespace + "." + a_file);
        }
    }
}
