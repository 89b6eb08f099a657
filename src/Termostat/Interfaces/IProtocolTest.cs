/*
 * Mirrors the IProtocol members as a separate interface, so an implementer is not usable where
 * IProtocol is expected unless it implements both. It leaves out both GetArhive overloads and
 * GetArhiveNOC.
 */
using System;

namespace Termostat.Interfaces
{
    using global::Termostat6.Interfaces;
    using System.ComponentModel;

    public interface IProtocolTest : INotifyPropertyChanged, IDisposable
    {
        #region <<< ИМПЛАНТИРОВАННЫЕ ИНТЕРФЕЙСЫ >>>
        #region <<< IProtocol >>>

        #region <<< МЕТОДЫ >>>
        #region <<< БЛОК ОТКРЫТИЯ ПОДКЛЮЧЕНИЯ И ЗАКРЫТИЯ >>>
        /// <summary>
        /// Redeclared although IDisposable already provides Dispose; a single public method covers
        /// both.
        /// </summary>
        void Dispose();

        int ERRNO { get; set; }
        bool HasError { get; set; }

        bool Open(int type);
        bool Open_();
        bool Close(int type);

        bool IsActive();

        IDev Device { get; set; }
        #endregion

        byte[] ReadBytesMassive(ushort start, ushort registers);

        byte[] ReadBytesMassive_not_reopen(ushort start, ushort registers);

        bool WriteMassive(ushort start, byte[] value, bool NeedTransposition);

        bool WritenoConvBytes(byte address, ushort start, ushort registers, ushort[] values);

        byte[] GetSheetNOC(ushort sheetnum);

        byte[] Creatheader();

        #region <<< ПОДКЛЮЧЕНИЕ >>>
        /// <summary>
        /// Returns a ConnectionType rather than IProtocol's bool, so the result can distinguish
        /// connection kinds.
        /// </summary>
        ConnectionType ValidateDev();
        string BusStatus { get; set; }
        #endregion

        #region <<< ОБМЕН >>>
        byte[] ReadSheetOffset(ushort i);

        bool WriteMassiveNotReopen(ushort start, byte[] value, bool NeedTransposition);

        #endregion
        #endregion

        #endregion
        #endregion
    }
}
