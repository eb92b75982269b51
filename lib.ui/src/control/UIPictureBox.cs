/*
 * Picture box that loads its image from ClientLib by imageName at imageSize, which defaults to 24
 * by 24. The load happens only inside initializeUI, so changing either property afterwards needs
 * another call.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using lib.util;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(PictureBox))]
    public class UIPictureBox : PictureBox, UIControl
    {
        private string _imageName;
        /// <summary>
        /// The size passed to ClientLib.getImage. It has no DefaultValue, so the designer
        /// serializes it.
        /// </summary>
        private Size _imageSize = new Size(24, 24);

        public UIPictureBox()
        {
        }

        public Size imageSize
        {
            get { return _imageSize; }
            set { _imageSize = value; }
        }

        [DefaultValue(null)]
        public string imageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                // Normalized through toNonZeroLengthString; initializeUI treats only a null name
                // as no image.
                _imageName = Library.toNonZeroLengthString(value);
            }
        }
        #region UIControl Members

        public void initializeUI()
        {
            // With no name the current Image is left untouched rather than cleared.
            if (imageName != null)
            {
                Image image = ClientLib.getImage(imageName, imageSize);

                this.Image = image;
            }
        }

        #endregion
    }

}
