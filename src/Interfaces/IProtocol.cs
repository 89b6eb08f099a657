/*
 * Declares the disposable, change-notifying exchange contract: open or close a link by an integer
 * type, validate the device, read or write register blocks, and fetch archive records or sheets as
 * byte arrays. ERRNO and HasError carry error state beside the boolean and array results.
 */
using System;
using System.ComponentModel;


namespace Termostat6.Interfaces
{
    public interface IProtocol:INotifyPropertyChanged, IDisposable
    {
        #region <<< ИМПЛАНТИРОВАННЫЕ ИНТЕРФЕЙСЫ >>>

        #region <<< IDisposable >>>
        /// <summary>
        /// Redeclares IDisposable.Dispose; one public Dispose in an implementing class satisfies
        /// both.
        /// </summary>
        void Dispose();
        #endregion

        #endregion

        #region <<< МЕТОДЫ >>>

        #region <<< БЛОК ОТКРЫТИЯ ПОДКЛЮЧЕНИЯ И ЗАКРЫТИЯ >>>

        int ERRNO { get; set; }
        bool HasError { get; set; }

        bool Open(int type);
        bool Open_();
        bool Close(int type);
        bool IsActive();

        IDev Device { get; set; }
        #endregion

        #region<<< ОБМЕН >>>  
             
        byte[] ReadBytesMassive(ushort start, ushort registers);
        /// <summary>
        /// Takes the same start register and register count as ReadBytesMassive.
        /// </summary>
        byte[] ReadBytesMassive_not_reopen(ushort start, ushort registers);      


        bool WriteMassive(ushort start, byte[] value, bool NeedTransposition);


        bool WritenoConvBytes(byte address, ushort start, ushort registers, ushort[] values);


        byte[] GetArhiveNOC(ushort TypeRequest, byte TypeArch, byte Channel, byte[] DateTime);

        byte[] GetSheetNOC(ushort sheetnum);
        byte[] Creatheader();
        byte[] GetArhive(ushort TypeRequest, byte TypeArch, byte Channel, byte[] DateTime);

        /// <summary>
        /// Unlike the four-argument overload, takes a nullable start time instead of a channel and
        /// date bytes.
        /// </summary>
        byte[] GetArhive(DateTime? begin, ushort TypeRequest, byte TypeArch);
        bool ValidateDev();

        String BusStatus { get; set; }

        byte[] ReadSheetOffset(ushort i);
        bool WriteMassiveNotReopen(ushort start, byte[] value, bool NeedTransposition);

        #endregion
        #endregion
    }
}
