/*
 * Lists every event tag the pool uses; publishers and subscribers meet only through the member's
 * name from ToString(). Both "Compleat" and "Comleat" endings occur as written, and a subscriber
 * must use the very member its firer uses. For example, DevTreeModel subscribes to
 * HasChanged.ToString(), so it receives only fires made with that same string.
 */
namespace EventPoolEnum
{
    /// <summary>
    /// The tags the event pool carries; a tag is the member's name (ToString()).
    /// </summary>
    public enum EventPoolAllowedEvents
    {
        // requests from the pages and models
        ConnectToDev, OpenFile, GetSettings, SaveToDev, CreateFile, GetDevID,
        /// <summary>
        /// Tags use the name and not the number, so inserting or reordering members shifts the
        /// numeric values without changing any tag.
        /// </summary>
        GetTime, SynchTime, GetCurrent, SendMin, SendMax,
        GetEventsArhives, GetEventsArhivesRange, GetTopEventsArhives, GetTailEventsArhives, GetRangeEventsArhives,
        GetArhives, GetArhivesRange, GetTopArhives, GetTailArhives, GetRangeArhives,
        GetNSArhives, GetNSArhivesRange, GetTopNSArhives, GetTailNSArhives, GetRangeNSArhives,
        SetTime, SetSerNum, GetDiagnostic, CMD, CMD_Delete, Calibrate, OffsetCalibrate, SetCMD16,
        // what the protocols and jobs answer
        CalibrateCompleat, JobCalibrateBreak, CMDBreak, CMDCompleat, ConnetionDevBreak, ConnetionDevComleat,
        GetArhivesBreak, GetArhivesComleat, GetCurrentBreak, GetCurrentCompleat, GetDevIDBreak, GetDevIDCompleat,
        GetDiagnosticBreak, GetDiagnosticCompleat, GetEventsArhivesBreak, GetEventsArhivesComleat,
        GetflagBreak, GetflagComleat, GetNSArhivesBreak, GetNSArhivesComleat,
        GetRangeArhivesCompleat, GetRangeBreak, GetRangeEventsArhivesCompleat, GetRangeEventsBreak,
        GetRangeNSArhivesCompleat, GetRangeNSBreak, GetTimeBreak, GetTimeCompleat,
        OffsetCalibrateBreak, OffsetCalibrateCompleat, OpenFileBreak, OpenFileComleat, ReadSettingsBreak, ReadSettingsCompleat,
        SaveToDevBreak, SaveToDevCompleat, SendMaxBreak, SendMaxCompleat, SendMinBreak, SendMinCompleat,
        SetCMD16Break, SetCMD16Compleat, SetSerNumBreak, SetSerNumCompleat, SetTimeBreak, SetTimeCompleat,
        CreateFileBreak, CreateFileCompleat,
        // status bar, tree marks, element values
        OnStatusBarArchProgress, OnStatusBarMsgCame, HasChanged, HasError, IDSet, eItHasValueEvent, eSetValueEvent
    }
}
