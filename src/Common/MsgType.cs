namespace Termostat.Common.Interfaces
{
    /// <summary>
    /// The kind of a message shown to the user.
    /// </summary>
    public enum MsgType { Info, Warning, Question }
}
