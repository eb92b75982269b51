/*
 * Contract for creating client setup settings and handling a form's key-down events.
 */
using System.Windows.Forms;

namespace lib.info
{
    public interface IClientSetupSetting
    {
        object initSetupSetting();

        void handleUIFunctionFormViewKeyDown(object sender, KeyEventArgs e);
    }
}
