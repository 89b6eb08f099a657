namespace Termostat.Common.Interfaces
{
    /// <summary>
    /// The program's settings: a value by section and key.
    /// </summary>
    public interface IUniversalSettings
    {
        string Getbykey(string section, string key);

        // sets a value for this run (e.g. the file chosen in a dialog); the settings file is not changed
        void Setbykey(string section, string key, string value);
    }
}
