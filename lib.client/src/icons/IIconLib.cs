/*
 * Contract for supplying an icon file as a stream, looked up by name.
 */
using System.IO;
using lib;
namespace lib.icons
{
    public interface IIconLib
    {
        Stream getIconFile(string a_file);
    }
}
