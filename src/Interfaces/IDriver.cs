using System;

namespace Termostat6.Interfaces
{
    /// <summary>
    /// Интерфейс применяемый для выполнения операций по записи-чтению данных с прибора
    /// </summary>
    public interface IDriver
    {
        bool isitUse { get; set; }

        ConnectionType TypeOfConnetion { get; set; }

        IProtocol WorkProtocol { get; set; }

        IProtocol InOutProtocol { get; set; }

        /// <summary>
        /// Takes the connection type together with the device, so both must be known before a
        /// protocol is set.
        /// </summary>
        void SetProtocol(ConnectionType Connect, IDev _dev);

        void MSG(IProtocol result);

        String WorkFileName { get; set; }

        #region <<< УПРАВЛЕНИЕ  >>>

        void GetSettings();

        void LoadDefaultSettings();

        void StopSettinsRead();

        void SetSetting();

        void SetConnectParamToDev();

        void CopyTo();
        #endregion
        #region <<< ПРОГРЕССС БАР >>>

        /// <summary>
        /// Progress range for the bar, e.g. Min 0, Max 200 and Current 50 show a quarter filled.
        /// </summary>
        Double Current { get; set; }

        Double Min { get; set; }

        Double Max { get; set; }

        int iCount { get; set; }

        /// <summary>
        /// Three independent visibility flags: label, tooltip and progress bar can each be shown
        /// separately.
        /// </summary>
        bool NeedVisibleLabel { get; set; }

        bool NeedVisibleProgressToolTip { get; set; }

        bool NeedVisibleProgress { get; set; }
        #endregion
        #region <<< ТЕКУЩИЕ ЗНАЧЕНИЯ >>>

        void GetID_Info();
        String ReadSerNum();

        void SetSerNum(String Value);
        #endregion
        #region <<< СЕАНС ОБМЕНА >>>
        #region <<< ОБМЕН >>>

        /// <summary>
        /// Opening and closing pair for the exchange session grouped in this region.
        /// </summary>
        void Iopen();


        void IClose();


        void GetCurrentValue();


        void GetFCurrentValue();


        void StatusFlagValue();

        #endregion
        #region <<< АРХИВ >>>
        /// <summary>
        /// Скачивание часового архива
        /// </summary>
        void GetHourArchivRange();
        /// <summary>
        /// Скачивание часового архива
        /// </summary>
        void GetHourArchiv();
        /// <summary>
        /// Скачивание суточного архива
        /// </summary>
        void GetNSArchivRange();
        /// <summary>
        /// Скачивание суточного архива
        /// </summary>
        void GetNSArchiv();
        /// <summary>
        /// Скачивание архива аварий
        /// </summary>
        void GetJASArchivRange();
         /// <summary>
        /// Скачивание архива аварий
        /// </summary>
        void GetJASArchiv();
        #endregion
        #endregion

        void CreateFile();
    }
}
