namespace Termostat.Common.Interfaces
{
    /// <summary>
    /// The program's settings: a value by section and key.
    /// </summary>
    public interface IUniversalSettings
    {
        string Getbykey(string section, string key);
    }
}
