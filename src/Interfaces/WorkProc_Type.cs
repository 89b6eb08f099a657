/*
 * Enumerates work procedure kinds, numbered implicitly from Copy_To as zero through SysSettigs as
 * eleven.
 */
namespace Termostat6.Interfaces
{
    public enum WorkProc_Type
    {
        Copy_To,        
        SaveToFile,
        SettingsLoad,
       GetFCurValue,
        GetFlag, 
        GetCurValue,
        SetConnectParamToDev,
        CMD22,
         GetID_Info,
        LoadDefaultSettings,
        SaveToDev,
        SysSettigs,
    }
}
