/*
 * Marks the device as a File720 connection and loads its file name from application settings,
 * using the FileOpenSettings section when opening a file and FileDevSettings otherwise.
 */
namespace Termostat6.Drivers.FDEV
{
    using Termostat.Drivers;
    using Termostat6.Interfaces;

    /// <summary>
    /// Класс работающий с файлом
    /// </summary> 
    public class FileDev : FDevBase
    {
        public override void OnCreate()
        {
            _CT = ConnectionType.File720;
        }
        public FileDev(Termostat.Common.Interfaces.IUniversalSettings __Settings) : base(__Settings)
        {

        }

        public override void LoadParams(bool isopen = false)
        {
            if(isopen == true)
            {
                // Filename and defaultFilename both get the same FileName key, so after loading
                // they start out equal.
                Filename = App.iuniversalSettings.Getbykey("FileOpenSettings", "FileName");
                defaultFilename = App.iuniversalSettings.Getbykey("FileOpenSettings", "FileName");
            }
            else
            {
                // Any call without isopen set, including the default call with no argument, takes
                // this branch.
                Filename = App.iuniversalSettings.Getbykey("FileDevSettings", "FileName");
                defaultFilename = App.iuniversalSettings.Getbykey("FileDevSettings", "FileName");
            }
        }
    }
}
