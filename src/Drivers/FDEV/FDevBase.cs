namespace Termostat.Drivers
{
    using Termostat.Common.Interfaces;
    using Termostat6.Interfaces;

    /// <summary>
    /// Устройство, с которым работает протокол (Protocol.Device): настройки программы, тип подключения, имя документа.
    /// </summary>
    public abstract class FDevBase : IDev
    {
        protected ConnectionType _CT;

        protected FDevBase(IUniversalSettings __Settings)
        {
            Settings = __Settings;
            OnCreate();
        }

        public ConnectionType CT
        {
            get { return _CT; }
            set { _CT = value; }
        }

        public IUniversalSettings Settings { get; set; }

        public string Filename { get; set; }
        public string defaultFilename { get; set; }

        public abstract void OnCreate();

        /// <summary>
        /// Загружает из настроек параметры подключения; isopen: документ открывается, а не подключается как прибор
        /// </summary>
        public abstract void LoadParams(bool isopen = false);

        public bool SetConectSettings()
        {
            LoadParams();
            return true;
        }

        public virtual void Dispose()
        {
        }
    }
}
