/*
 * Holds the settings of one corrector as an array of nine editable content items: coefficients,
 * comfort temperature, offsets and the scheme number. It also tracks, per item, whether the value
 * has changed or has an error. OnCreate builds the items and wires their change and error events
 * to handlers. Those handlers store the item's flag in HASChanged or HASError by its slot index,
 * then OR the whole array into HasChanged or HasError. The setters of those two properties queue a
 * property notification and an event-pool message tagged with ID on the UI dispatcher. When the
 * scheme item changes, OnShemFlag looks up which settings that scheme uses and sets the Has*
 * properties.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Termostat.ContentClasess;
using Termostat6.Unit;
using UEventPools;

namespace Termostat6.Model
{
    public class CorrectorModel : BaseModel
    {
        #region Квадратик 1

        //Индексы параметров в массиве Contens
        protected const int _Ch_ = 0;
        /// <summary>
        /// Slots 0 to 6 hold FloatContent and slots 7 and 8 hold IntContent. subscribe and
        /// Unsubscribe cast by this layout, so moving a constant or changing an item's type breaks
        /// those casts.
        /// </summary>
        protected const int _Cr_ = 1;
        protected const int _Kdif_ = 2;
        protected const int _Kint_ = 3;
        protected const int _TC_ = 4;
        protected const int _dTnv_ = 5;
        protected const int _dTpm_ = 6;
        protected const int _dTp_ = 7;
        protected const int _SelectedShema_ = 8;

        #endregion

        #region Квадратик 2

        //Количество параметров
        protected int count = 9;
        //Содержит ли Корректор всех параметров?
        protected bool _HasCh, _HasCr, _HasPID, _HasTC;

        /// <summary>
        /// One entry per slot, indexed by each item's indexarray_2. The handlers write here, and
        /// HasError is true while any entry is true.
        /// </summary>
        public bool[] HASError;
        /// <summary>
        /// Same layout as HASError, feeding HasChanged.
        /// </summary>
        public bool[] HASChanged;
        public int indexarray;
        protected IEXTContent[] Contens;

        #endregion

        #region Получение поля

        #region Значение IsItHot - корректор указывает тепло ли в помещении

        private bool _isitHot;
        public bool isitHot
        {
            get { return _isitHot; }
            set
            {
                _isitHot = value;
                OnPropertyChanged(() => isitHot);
            }
        }

        #endregion

        #region Значения Ch_,Cr_,PID_ (int,bool) , в клсе отнаследованном от этого - P_,I_

        //Влияет ли температура наружного воздуха
        private bool _HasdTnv;

        //Влияет ли температура подачи маршрута на выбор
        private bool _HasdTpm;

        //Влияет ли температура подачи на выбор
        private bool _HasdTp;

        /// <summary>
        /// OnShemFlag writes these seven Has* flags from the scheme's row of the flag table. Each
        /// setter raises PropertyChanged directly on the calling thread, unlike HasChanged and
        /// HasError, which go through the dispatcher.
        /// </summary>
        public bool HasCh
        {
            get { return _HasCh; }
            set
            {
                _HasCh = value;
                OnPropertyChanged(() => HasCh);
            }
        }

        public bool HasCr
        {
            get { return _HasCr; }
            set
            {
                _HasCr = value;
                OnPropertyChanged(() => HasCr);
            }
        }

        public bool HasPID
        {
            get { return _HasPID; }
            set
            {
                _HasPID = value;
                OnPropertyChanged(() => HasPID);
            }
        }

        public bool HasTC
        {
            get { return _HasTC; }
            set
            {
                _HasTC = value;
                OnPropertyChanged(() => HasTC);
            }
        }

        public bool HasdTnv
        {
            get { return _HasdTnv; }
            set
            {
                _HasdTnv = value;
                OnPropertyChanged(() => HasdTnv);
            }
        }

        public bool HasdTpm
        {
            get { return _HasdTpm; }
            set
            {
                _HasdTpm = value;
                OnPropertyChanged(() => HasdTpm);
            }
        }

        public bool HasdTp
        {
            get { return _HasdTp; }
            set
            {
                _HasdTp = value;
                OnPropertyChanged(() => HasdTp);
            }
        }
        #endregion

        #endregion

        #region Работа с удаленным оборудованием

        #region Функции , отслеживающие изменения полей и вызывающие событие изменения Модели корректора

        #region Событие получения значения и его проверки (IError)

        /// <summary>
        /// Error handler for every item except the scheme selector. The sender is cast to
        /// IEXTContent to find its slot, the event's bool is stored in that slot, and HasError is
        /// recomputed over all slots. Any exception, such as a sender of another type or an index
        /// outside 0 to 8, is swallowed silently.
        /// </summary>
        private void It_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent Item = (IEXTContent)sender;
                HASError[Item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                HasError =
                hasitError();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Example: if dTp (slot 7) reports true while all other slots are false, HASChanged[7] and
        /// HasChanged both become true. When it later reports false, HasChanged returns to false.
        /// </summary>
        private void It_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent Item = (IEXTContent)sender;
                HASChanged[Item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                HasChanged = isitchanged();
            }
            catch (Exception) { }
        }

        #endregion



        #endregion

        #endregion

        #region Работа с полями

        #region Конструкторы

        /// <summary>
        /// OnCreate is virtual and is called here, so an override in a derived class runs before
        /// that class's own constructor body.
        /// </summary>
        public CorrectorModel()
        {
            OnCreate();
        }

        #endregion


        #region Методы установки/получения значений из контроллера
        //Уникальный ID корректора
        public long ID { get; set; }
        #region Метод OnCreate

        /// <summary>
        /// Rebuilds both flag arrays and all nine items with their defaults, ranges and display
        /// formats. Each item receives its own slot constant as its last argument. That value must
        /// match the slot, because the handlers index the flag arrays by indexarray_2.
        /// </summary>
        protected virtual void OnCreate()
        {
            //Очистка всех параметров
            HASError = new bool[count];
            HASChanged = new bool[count];
            Contens = new IEXTContent[count];
            Contens[_Cr_] = new FloatContent(0, "Кпм", 0, 100, "{0:#0}", _Cr_);
            Contens[_Ch_] = new FloatContent(0, "К2", 0, 100, "{0:#0}", _Ch_);
            Contens[_Kdif_] = new FloatContent(0.5f, "K диф", 0, 10, "{0:#0.00}", _Kdif_);
            Contens[_Kint_] = new FloatContent(0.1f, "K прп", 0, 10, "{0:#0.00}", _Kint_);
            Contens[_dTnv_] = new FloatContent(0, "dТнв", -15, 15, "{0:#0}", _dTnv_);
            Contens[_dTpm_] = new FloatContent(0, "dТпм", -15, 15, "{0:#0}", _dTpm_);
            ((FloatContent)Contens[_Cr_]).OnlyOneStep = true;
            ((FloatContent)Contens[_Ch_]).OnlyOneStep = true;
            ((FloatContent)Contens[_Kdif_]).OnlyOneStep = true;
            ((FloatContent)Contens[_Kint_]).OnlyOneStep = true;
            ((FloatContent)Contens[_dTnv_]).OnlyOneStep = true;
            ((FloatContent)Contens[_dTpm_]).OnlyOneStep = true;
            try
            {
                // The comfort range comes from the selected entry's d3 limits. If GMModel is null,
                // the ?? fallbacks give 10 to 50. If anything further along the chain throws, the
                // catch builds the same item with 0 to 70 instead.
                Contens[_TC_] = new FloatContent(20, "Tкомфорта", App.GMModel?.SelectedPr.d3.Min.Value ?? 10, App.GMModel?.SelectedPr.d3.Max.Value ?? 50, "{0:#0}", _TC_);
            }
            catch (Exception)
            {
                Contens[_TC_] = new FloatContent(20, "Tкомфорта", 0, 70, "{0:#0}", _TC_);
            }
            Contens[_dTp_] = new IntContent(0, "∆Тр", -5, 5, _dTp_);
            ((IntContent)Contens[_dTp_]).OnlyOneStep = true;
            // The scheme item allows 0 to 9, and OnShemFlag treats 0 as no scheme, leaving the
            // flags untouched.
            Contens[_SelectedShema_] = new IntContent(0, "схема", 0, 9, _SelectedShema_);
            ((IntContent)Contens[_SelectedShema_]).OnlyOneStep = true;

            // Unsubscribe runs first so that each handler ends up attached once to the current
            // items. With standard events, removing a handler that was never added changes
            // nothing.
            Unsubscribe();
            subscribe();
        }
        #endregion
        #endregion




        #region Определение переменной SelectShema(Selectedshema_)

        #region Поле SelectShema

        private int selectshema;
        /// <summary>
        /// Reads and replaces slot 8 directly. A replacement item gets no handlers until subscribe
        /// runs, so its changes would not update the flags or the Has* properties.
        /// </summary>
        public IntContent SelectShema
        {
            get
            {
                return (IntContent)Contens[_SelectedShema_];
            }
            set
            {
                Contens[_SelectedShema_] = value;
                OnPropertyChanged(() => SelectShema);
            }
        }
        #endregion

        #endregion

        #region Определение переменных (Ch_,Cr_,...) -> OnCreate() Contens[] +  HasPID (так же при написании этой части)- общая логика

        #region Поле Уставной температуры TC или dTU.
        /// <summary>
        /// setTzad later rewrites TC's name, range and value depending on the scheme number.
        /// </summary>
        public FloatContent TC
        {
            get
            {
                return (FloatContent)Contens[_TC_];
            }
            set
            {
                Contens[_TC_] = value;
                OnPropertyChanged(() => TC);
            }
        }
        #endregion
        #region Поле весового коэффициента наружней температуры воздуха Cr.
        public FloatContent Cr
        {
            get
            {
                return (FloatContent)Contens[_Cr_];
            }

            set
            {
                Contens[_Cr_] = value;
                OnPropertyChanged(() => Cr);
            }
        }
        #endregion
        #region Поле весового коэффициента температуры помещения Ch.
        public FloatContent Ch
        {
            get
            {
                return (FloatContent)Contens[_Ch_];
            }
            set
            {
                Contens[_Ch_] = value;
                OnPropertyChanged(() => Ch);
            }
        }
        #endregion
        #region Поле интегрального ПИД-регулятора pIDcint
        public FloatContent PIDcint
        {
            get
            {
                return (FloatContent)Contens[_Kint_];
            }
            set
            {
                Contens[_Kint_] = value;
                OnPropertyChanged(() => PIDcint);
            }
        }
        #endregion
        #region Поле дифференциального ПИД-регулятора PIDcdif,

        public FloatContent PIDcdif
        {
            get
            {
                return (FloatContent)Contens[_Kdif_];
            }
            set
            {
                Contens[_Kdif_] = value;
                OnPropertyChanged(() => PIDcdif);
            }
        }
        #endregion
        #region Поле dTnv (Conteyns[_dTnv__],HasdTnv)
        public FloatContent dTnv
        {
            get
            {
                return (FloatContent)Contens[_dTnv_];
            }
            set
            {
                Contens[_dTnv_] = value;
                OnPropertyChanged(() => dTnv);
            }
        }
        #endregion
        #region Поле dTpm (Conteyns[_dTpm_])
        public FloatContent dTpm
        {
            get
            {
                return (FloatContent)Contens[_dTpm_];
            }
            set
            {
                Contens[_dTpm_] = value;
                OnPropertyChanged(() => dTpm);
            }
        }
        #endregion

        #region Поле dTp (Conteyns[_dTp_])
        public IntContent dTp
        {
            get
            {
                return (IntContent)Contens[_dTp_];
            }
            set
            {
                Contens[_dTp_] = value;
                OnPropertyChanged(() => dTp);
            }
        }
        #endregion
        #endregion

        #region Определение переменных данных за каждый поток Termostat - Ch_,cCr,...

        #region Допустимые значения и минимальное и максимальное для Kdif,Kint
        public float d1Min, d1Max;
        #endregion

        #region Оброботка события посылки значения в модель корректора
        private void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent Item = (IEXTContent)sender;
                HASError[Item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                HasError =
                hasitError();
            }
            catch (Exception) { }
        }
        #endregion
        #endregion

        #endregion
        #region Получение указанных полей из additionalParam для SelectedShema_

        /// <summary>
        /// Converts the 1-based scheme number and the 1-based selected group id into zero-based
        /// indices for CorrectorFlags.Flags_2; the third index picks the setting. Example: scheme 3
        /// with SelectedId 2 gives groupid 1 and shemaIndex 2. HasCh then reads Flags_2[1, 2, 0]
        /// and HasdTp reads Flags_2[1, 2, 6].
        /// </summary>
        public void OnShemFlag(int shema_)
        {
            int shemaIndex = shema_ - 1;
            int groupid = 0;
            try
            {
                // A null model and a SelectedId of 0 both map to group 0. If reading the id
                // throws, groupid also stays 0.
                groupid = (App.GMModel == null) ? 0 : (App.GMModel.SelectedId.Value == 0) ? 0 : App.GMModel.SelectedId.Value - 1;
            }
            catch (Exception) { }
            // A scheme of 0 or below returns before any flag is touched, so the Has* properties
            // keep their previous values.
            if (shemaIndex < 0) { return; }
            HasCh = CorrectorFlags.Flags_2[groupid, shemaIndex, 0];
            HasCr = CorrectorFlags.Flags_2[groupid, shemaIndex, 1];
            HasPID = CorrectorFlags.Flags_2[groupid, shemaIndex, 2];
            HasTC = CorrectorFlags.Flags_2[groupid, shemaIndex, 3];
            HasdTnv = CorrectorFlags.Flags_2[groupid, shemaIndex, 4];
            HasdTpm = CorrectorFlags.Flags_2[groupid, shemaIndex, 5];
            HasdTp = CorrectorFlags.Flags_2[groupid, shemaIndex, 6];
        }

        /// <summary>
        /// Applies the current scheme's flags and notifies bindings of SelectShema before asking
        /// the scheme item to upload. The Has* properties therefore reflect the local value before
        /// anything is sent.
        /// </summary>
        public void OnShemUpdate()
        {
            OnShemFlag(SelectShema.Value);
            OnPropertyChanged(() => SelectShema);
            SelectShema.Upload();
        }
        #endregion

        #region Функция, проверяющая нужно ли менять TC или переходить на ГВС

        /// <summary>
        /// Schemes below 9 treat TC as a comfort temperature: range 15 to 30, value 20. Scheme 9 or
        /// higher switches it to the ГВС setting: range 40 to 70, value 60. Example: setTzad(9)
        /// renames TC to "Т ГВС" and sets it to 60.
        /// </summary>
        public void setTzad(int Shema)
        {
            if (Shema < 9)
            {
                TC.Name = "Т Комфорта";
                TC.Min = 15;
                TC.Max = 30;
                TC.SetValue_n(20);
            }
            else
            {
                TC.Name = "Т ГВС";
                TC.Min = 40;
                TC.Max = 70;
                TC.SetValue_n(60);
            }
        }
        #endregion

        #region Метод обработывающий прием значений и присваивающий им соответствующие значения

        /// <summary>
        /// Change handler used only for the scheme item. When the sender is the scheme slot, the
        /// Has* flags are recomputed from its new value before the change flag is recorded, so they
        /// follow a newly received scheme.
        /// </summary>
        private void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent Item = (IEXTContent)sender;
                if (Item.indexarray_2 == _SelectedShema_) OnShemFlag(((IntContent)Item).Value);
                HASChanged[Item.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
                HasChanged = isitchanged();
            }
            catch (Exception) { }
        }
        #endregion

        #region Конец

        #region Метод подписки на полученные значения
        /// <summary>
        /// Slots 0 to 6 are cast to FloatContent and get the shared It_ handlers, and dTp gets the
        /// same ones. The scheme item gets the Item_ handlers, which also refresh the Has* flags.
        /// </summary>
        public void subscribe()
        {
            for (int i = 0; i < 7; i++)
            {
                ((FloatContent)Contens[i]).eHAS_Changed += It_eHAS_Changed;
                ((FloatContent)Contens[i]).eHAS_Error += It_eHAS_Error;
            }
            ((IntContent)Contens[_dTp_]).eHAS_Changed += It_eHAS_Changed;
            ((IntContent)Contens[_dTp_]).eHAS_Error += It_eHAS_Error;
            ((IntContent)Contens[_SelectedShema_]).eHAS_Changed += Item_eHAS_Changed;
            ((IntContent)Contens[_SelectedShema_]).eHAS_Error += Item_eHAS_Error;


        }


        #endregion

        #region Метод отмены подписки на полученные значения

        /// <summary>
        /// Mirrors subscribe but skips null slots, so it can run on an array that is only partly
        /// filled.
        /// </summary>
        public void Unsubscribe()
        {
            for (int i = 0; i < 7; i++)
            {
                if (Contens[i] != null)
                {
                    ((FloatContent)Contens[i]).eHAS_Changed -= It_eHAS_Changed;
                    ((FloatContent)Contens[i]).eHAS_Error -= It_eHAS_Error;
                }
            }
            if (Contens[_dTp_] != null)
            {
                ((IntContent)Contens[_dTp_]).eHAS_Changed -= It_eHAS_Changed;
                ((IntContent)Contens[_dTp_]).eHAS_Error -= It_eHAS_Error;
            }
            if (Contens[_SelectedShema_] != null)
            {
                ((IntContent)Contens[_SelectedShema_]).eHAS_Changed -= Item_eHAS_Changed;
                ((IntContent)Contens[_SelectedShema_]).eHAS_Error -= Item_eHAS_Error;
            }
        }
        #endregion

        #region Методы,необходимые для считывания данных с модели корректора о полях,которые удалось/не удалось послать и считать.
        #region Очистка флагов
        /// <summary>
        /// Resets both the model's per-slot flags and each item's own flags. HasChanged and
        /// HasError are not recomputed here; they keep their last values until the next item event.
        /// Every one of the count slots must hold an item, since each is dereferenced.
        /// </summary>
        internal void FlagClear()
        {
            for (int i = 0; i < count; i++)
            {
                HASError[i] = false;
                HASChanged[i] = false;

                Contens[i].HasChanged = false;
                Contens[i].HasError = false;
            }
        }
        #endregion
        #region Указывают были ли получены значения верны,все получены или нет

        private bool _HasChanged;
        /// <summary>
        /// The field is set at once, but the notification and the event-pool message are queued on
        /// the UI dispatcher at ContextIdle, so listeners hear later and on the UI thread. The
        /// queued action reads _HasChanged when it runs, so two quick sets both report the latest
        /// value. Application.Current must exist when this setter runs.
        /// </summary>
        public bool HasChanged
        {
            get { return _HasChanged; }
            set
            {
                _HasChanged = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OnPropertyChanged(() => HasChanged);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), new ElementEventArgs(new ActivateParam(ID, _HasChanged)));
                }), DispatcherPriority.ContextIdle);
            }
        }

        private bool _HasError;
        /// <summary>
        /// Same queued pattern. The event-pool message carries this corrector's ID with the error
        /// state, so listeners can tell correctors apart.
        /// </summary>
        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OnPropertyChanged(() => HasError);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), new ElementEventArgs(new ActivateParam(ID, _HasError)));
                }), DispatcherPriority.ContextIdle);
            }
        }

        #endregion

        #region Методы для работы HasChanged,HasError

        /// <summary>
        /// Returns true at the first flagged slot. An all-false or empty array gives false.
        /// </summary>
        private bool isitchanged()
        {
            for (int i = 0; i < HASChanged.Length; i++)
            {
                if (HASChanged[i] == true) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Same OR over HASError: one failing item is enough to make the result true.
        /// </summary>
        private bool hasitError()
        {
            for (int i = 0; i < HASError.Length; i++)
            {
                if (HASError[i] == true) { return true; }
            }
            return false;
        }

        #endregion


        #endregion


        #endregion
    }
}
