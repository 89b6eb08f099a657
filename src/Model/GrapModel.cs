/*
 * Holds an eight-point heating curve: each point pairs an outdoor temperature (Tempertature) with
 * two supply values (Point11 from TMain, Point21 from TO) and rounded base values pont11Base and
 * pont21Base, all derived from the parameters in Basis. OnCreate spaces the points between
 * Basis.Tmin and Basis.Tn, bounds them, fills both curves, attaches handlers and builds an OxyPlot
 * model whose four series Addpoints redraws from Values. Element change and error events write a
 * flag into HASChanged_GZ or HASError_GZ at the element's indexarray_2, and HasChanged and
 * HasError are true while any flag is set. A Basis change recomputes temperatures and limits with
 * element handlers detached, then recomputes both curves and reattaches. The HasChanged and
 * HasError setters run their notifications on the WPF dispatcher and publish to App.Eventpool with
 * ID.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Termostat.ContentClasess;
using Termostat6.Unit;
using UEventPools;

namespace Termostat6.Model
{
    /// <summary>
    /// The constructor runs OnCreate, so a derived class that overrides Create, CreateValue1,
    /// CreateValue2, Subscribe or SetLabel has those overrides called from the base constructor,
    /// before its own constructor body has run.
    /// </summary>
    public class GrapModel : BaseModel, IDisposable 
    {
        protected int indexarray = 0;
        public long ID { get; set; }
        /// <summary>
        /// Error flags indexed by each element's indexarray_2: 0-7 for temperatures, 8-15 for
        /// Point11 and 16-23 for Point21. hasitError returns true while any of the 30 slots is
        /// true.
        /// </summary>
        public bool[] HASError_GZ;
        /// <summary>
        /// Change flags laid out like HASError_GZ; written one at a time by Item_eHAS_Changed and
        /// in bulk by updateflagsch, and ORed by isitchanged.
        /// </summary>
        public bool[] HASChanged_GZ;
        /// <summary>
        /// Raised from the HasChanged and HasError setters on the dispatcher thread, carrying the
        /// new flag value.
        /// </summary>
        public event ContentChangedHandler eHAS_Changed;
        public event ContentErrorHandler eHAS_Error;
        /// <summary>
        /// Captions and default values share keys 0-7: keys 0-3 belong to the base parameters, keys
        /// 4-7 to the fallback curve points read by the catch paths in CreateValue1, CreateValue2
        /// and the recalc methods.
        /// </summary>
        protected Dictionary<int, String> keis;
        protected Dictionary<int, float> defaultvalue;
        /// <summary>
        /// Allocates new dictionaries before adding, so a repeated call replaces the keys instead
        /// of throwing on duplicates. OnCreate calls it before any point is built because the
        /// fallback paths read these tables.
        /// </summary>
        protected virtual void Create()
        {
            keis = new Dictionary<int, string>();
            defaultvalue = new Dictionary<int, float>();
          
            keis.Add(_tn_, "Tнв min");
            keis.Add(_th_, "Тбаланса");
            keis.Add(_TpMax_, "T11 Max");
            keis.Add(_ToMax_, "T2 Max");
            defaultvalue.Add(_tn_, -30f);
            defaultvalue.Add(_th_, 20f);
            defaultvalue.Add(_TpMax_, 95f);
            defaultvalue.Add(_ToMax_, 70f);
                
         
            keis.Add(_t1_, "-20");
            keis.Add(_t2_, "-10");
            keis.Add(_t3_, "0");
            keis.Add(_t4_, "8");
            defaultvalue.Add(_t1_, 75f);
            defaultvalue.Add(_t2_, 40f);
            defaultvalue.Add(_t3_, 30f);
            defaultvalue.Add(_t4_, 20f);

        }
        private GraphBasis _Basis;
        /// <summary>
        /// Setting Basis only raises a property change; handlers that Subscribe attached stay on
        /// the previous instance, and nothing is recalculated until Subscribe and a recalc run.
        /// </summary>
        public GraphBasis Basis
        {
            get
            {
                return _Basis;
            }
            set
            {
                _Basis = value;
                this.OnPropertyChanged(() => Basis);
            }
        }
        /// <summary>
        /// Bounds Point21 of points 1-6 between the current value of Values[7].Point11 (Basis.Tn
        /// once CreateValue1 has run) and Basis.T11; both contents must already exist.
        /// </summary>
        public void setMIN_MAXPoint()
        {
            for (int i = 1; i <= _t3_; i++)
            {
                Values[i].Point21.Max = Basis.T11.Value;
                Values[i].Point21.Min = Values[_t4_].Point11.Value;
            }
        }
        public float[] temperature;
        /// <summary>
        /// Chains the temperature bounds so each inner point can only move between its neighbours.
        /// With temperatures -30, -23, -16, -9, -2, 5, 12, 20, Values[3] gets Min -16 and Max -2,
        /// Values[0] gets Min Tmin and Max -23, and Values[7] is pinned with Min and Max both at
        /// Tn.
        /// </summary>
        public void setMIN_MAX()
        {
            Values[0].Tempertature.Min = (int)Basis.Tmin.Value;
            Values[_t4_ - 1].Tempertature.Max = (int)Basis.Tn.Value;
            Values[_t4_ + 0].Tempertature.Max = (int)Basis.Tn.Value;
            Values[_t4_ + 0].Tempertature.Min = (int)Basis.Tn.Value;
            // Runs upward so that each Min is read from the neighbour's current value, not its
            // bound.
            for (int i = 1; i <= _t3_; i++)
            {
                Values[i].Tempertature.Min = Values[i - 1].Tempertature.Value;
            }
            for (int i = _t4_ - 1; i >= 0; i--)
            {
                Values[i].Tempertature.Max = Values[i + 1].Tempertature.Value;
            }
        }
        /// <summary>
        /// Order matters: Create must fill the default tables before CreateValue1 and CreateValue2
        /// may fall back to them, all eight temperatures must exist before setMIN_MAX and the curve
        /// values, Point11 and Point21 must exist before SetLabel and Subscribe touch them, and
        /// SetGraphModel must create the four series before Addpoints indexes them.
        /// </summary>
        protected virtual void OnCreate()
        {
            indexarray = 0;
            HASError_GZ = new bool[30];
            HASChanged_GZ = new bool[30];
            temperature = new float[6];
            Basis = new GraphBasis();
            Create();
            int t1 = (int)Math.Round(Basis.Tmin.Value);
            int t2 = (int)Math.Round(Basis.Tn.Value);
            // Spacing is the span of the two ends divided by seven gaps, truncated. With Tmin -30
            // and Tn 20, (30 + 20) / 7 = 7.14 gives 7, so the points are -30, -23, -16, -9, -2, 5,
            // 12, and the last point is placed at 20 rather than 19. Abs makes this a span only
            // while Tmin is at or below zero and Tn is at or above zero.
            int step = (int)((Math.Abs(Basis.Tmin.Value) + Math.Abs(Basis.Tn.Value)) / 7);
            Values = new ObservableCollection<Termostat6.Unit.GraphzPoint>();
            for (int i = 0; i < 8; i++)
            {
                Termostat6.Unit.GraphzPoint tmp = new Termostat6.Unit.GraphzPoint();
               
                // Only the two end points get canedint false; indices 1-6 get true.
                if (i == 0 || i == 7)
                {
                    tmp.canedint = false;
                }
                else
                {
                    tmp.canedint = true;
                }
                if (i == 0)
                {
                    // End points are bounded one degree either side of their rounded Basis value;
                    // setMIN_MAX later replaces Min of index 0 and both bounds of index 7.
                    tmp.Tempertature = new IntContent(t1, "", t1 - 1, t1 + 1, i);
                    tmp.Tempertature.OnlyOneStep = true;
                }
                else if (i == 7)
                {
                    tmp.Tempertature = new IntContent(t2, "", t2 - 1, t2 + 1, i);
                    tmp.Tempertature.OnlyOneStep = true;
                }
                else
                {
                    // Inner points are built from the previous point plus step. Their Tn±1 bounds
                    // are placeholders that setMIN_MAX replaces once all eight exist. The last
                    // constructor argument becomes indexarray_2, which Item3_eHAS_Changed and the
                    // flag arrays use as the position.
                    tmp.Tempertature = new IntContent(Values[i - 1].Tempertature.Value + step, "", t2 - 1, t2 + 1, i);
                    tmp.num = i;
                    tmp.Text = tmp.Tempertature.Value.ToString();
                    tmp.Tempertature.OnlyOneStep = true;
                }
                Values.Add(tmp);
            }
            // Curve values are computed from the temperatures just set, so this sequence cannot be
            // reordered without reading missing or stale points.
            setMIN_MAX();
            CreateValue1();
            CreateValue2();

            SetLabel();
            Subscribe();
            Tsubscribe();
            SetGraphModel();
            Addpoints();
        }
        /// <summary>
        /// Detaches the three temperature handlers from points 1-6 only; the end temperatures never
        /// receive them in Tsubscribe.
        /// </summary>
        public void TUNsubscribe()
        {
            for (int i = 1; i < _t4_; i++)
            {
                try
                {
                    Values[i].Tempertature.eHAS_Changed -= Item3_eHAS_Changed;
                }
                catch
                {
                }
                try
                {
                    Values[i].Tempertature.eHAS_Changed -= Item_eHAS_Changed;
                }
                catch
                {

                }
                try
                {
                    Values[i].Tempertature.eHAS_Error -= Item_eHAS_Error;
                }
                catch { }
            }
        }
        /// <summary>
        /// Detaches first, so repeated calls (from OnCreate and every Basis change) leave one copy
        /// of each handler per temperature instead of stacking them.
        /// </summary>
        public void Tsubscribe()
        {
            TUNsubscribe();
            for (int i = 1; i < _t4_; i++)
            {
                try
                {
                    Values[i].Tempertature.eHAS_Changed += Item3_eHAS_Changed;
                }
                catch
                {

                }

                try
                {
                    Values[i].Tempertature.eHAS_Changed += Item_eHAS_Changed;
                }
                catch
                {

                }

                try
                {
                    Values[i].Tempertature.eHAS_Error += Item_eHAS_Error;
                }
                catch
                {
                }
            }
        }
        public GrapModel()
        {
            OnCreate();
        }
        /// <summary>
        /// Holds exactly eight points after OnCreate; most methods address indices 0-7 directly and
        /// assume that count.
        /// </summary>
        public ObservableCollection<Termostat6.Unit.GraphzPoint> Values { get; set; }
        /// <summary>
        /// Calls UnSubscribe first so handlers are not attached twice. The loop stops at index 6,
        /// so the Point11 and Point21 of Values[7] get no handlers here, while UnSubscribe walks
        /// all eight points.
        /// </summary>
        public virtual void Subscribe()
        {
            UnSubscribe();
            Basis.Subscribe();
            Basis.eHAS_Changed += Basis_eHAS_Changed;
            Basis.eHAS_Error += Basis_eHAS_Error;
            for (int i = 0; i <= 6; i++)
            {
                Values[i].Point11.OnlyOneStep = true;
                Values[i].Point11.eHAS_Changed += Item_eHAS_Changed;
                Values[i].Point11.eHAS_Error += Item_eHAS_Error;

                Values[i].Point21.OnlyOneStep = true;
                Values[i].Point21.eHAS_Changed +=Item_eHAS_Changed;
                Values[i].Point21.eHAS_Error += Item_eHAS_Error;

                try
                {
                    Values[i].Point11.eHAS_Changed += Item1_eHAS_Changed;
                }
                catch
                { }
                try
                {
                    Values[i].Point21.eHAS_Changed += Item2_eHAS_Changed;
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Resets every content and the Basis to unchanged, clears all 30 flags and then notifies
        /// bindings.
        /// </summary>
        public virtual void Unchanged()
        {
            Basis.Unchanged();
          
            for (int i = 0; i <= 7; i++)
            {
                Values[i].Point11.Unchanged();
                Values[i].Point21.Unchanged();
                Values[i].Tempertature.Unchanged();
            }
            for (int i = 0; i < 30; i++)
            {
                HASError_GZ[i] = false;
                HASChanged_GZ[i] = false;
            }
            // Writes the backing fields instead of the setters, so eHAS_Changed, eHAS_Error and
            // the App.Eventpool events are not raised here; only property-change notifications go
            // out.
            _HasError = false;
            _HasChanged = false;
            this.OnPropertyChanged(() => HasError);
            this.OnPropertyChanged(() => HasChanged);
        }
        /// <summary>
        /// Detaches everything Subscribe attached, across all eight points, including Basis's own
        /// inner subscriptions via Basis.UnSubscribe.
        /// </summary>
        public virtual void UnSubscribe()
        {
            Basis.UnSubscribe();
            try
            {
                Basis.eHAS_Changed -= Basis_eHAS_Changed;
            }catch
            { }
            try
            {
                Basis.eHAS_Error -= Basis_eHAS_Error;
            }
            catch { }
            for (int i = 0; i < 8; i++)
            {
                try
                {
                    Values[i].Point11.eHAS_Changed -= Item_eHAS_Changed;
                }
                catch
                { }
                try
                {
                    Values[i].Point11.eHAS_Error -= Item_eHAS_Error;
                }
                catch
                {

                }
                try
                {
                    Values[i].Point21.eHAS_Changed -= Item_eHAS_Changed;
                }
                catch
                { }
                try
                {
                    Values[i].Point21.eHAS_Error -= Item_eHAS_Error;
                }
                catch
                {

                }
                try
                {
                    Values[i].Point11.eHAS_Changed -= Item1_eHAS_Changed;
                }
                catch
                { }
                try
                {
                    Values[i].Point21.eHAS_Changed -= Item2_eHAS_Changed;
                }
                catch
                { }
            }
        }
        /// <summary>
        /// The end labels show the Basis temperatures with no decimals, so a Tmin of -30.4 gives
        /// "-30"; inner points take the Name of their Point11.
        /// </summary>
        public virtual void SetLabel()
        {
            Values[0].Text = Basis.Tmin.Value.ToString("F0");
            for (int i = 1; i < Values.Count - 1; i++)
            {
                Values[i].Text = Values[i].Point11.Name;
            }
            Values[7].Text = Basis.Tn.Value.ToString("F0");
        }
        /// <summary>
        /// Keeps HasError true if any element flag is set, or if the Basis event itself reports an
        /// error.
        /// </summary>
        protected virtual void Basis_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            HasError = hasitError() || ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
        }
        /// <summary>
        /// Recomputes temperatures with the same step rule as OnCreate, but the ends are truncated
        /// with a cast rather than rounded. A Tmin of -30.6 becomes -30 here but -31 in OnCreate.
        /// </summary>
        public void RecreatePointTemperature()
        {
            int step = (int)((Math.Abs(Basis.Tmin.Value) + Math.Abs(Basis.Tn.Value)) / 7);
            for (int i = 0; i < 8; i++)
            {
                if (i == 0)
                {
                    Values[i].Tempertature.Value = (int)Basis.Tmin.Value;
                }
                else if (i == 7)
                {
                    Values[i].Tempertature.Value = (int)Basis.Tn.Value;
                }
                else
                {
                    Values[i].Tempertature.Value = Values[i - 1].Tempertature.Value + step;
                }
            }
        }
        /// <summary>
        /// Copies each element's HasChanged into its flag slot: temperatures into 0-7, Point11 into
        /// 8-15 and Point21 into 16-23. With eight points this fills slots 0-23 and leaves 24-29
        /// untouched.
        /// </summary>
        public void updateflagsch()
        {
            for (int i = 0; i < Values.Count; i++)
            {
                HASChanged_GZ[i + 0] = Values[i].Tempertature.HasChanged;
            }
            for (int i = 0; i < Values.Count; i++)
            {
                HASChanged_GZ[i + 8] = Values[i].Point11.HasChanged;
            }
            for (int i = 0; i < Values.Count; i++)
            {
                HASChanged_GZ[i + 16] = Values[i].Point21.HasChanged;
            }
        }
        /// <summary>
        /// Detaches all element handlers so rewriting temperatures and their bounds does not reach
        /// Item3_eHAS_Changed or Item_eHAS_Changed. It then reattaches temperature handlers,
        /// recomputes both curves, rebuilds flags from the elements' own HasChanged, reattaches
        /// point handlers and relabels before publishing the combined change state.
        /// </summary>
        protected virtual void Basis_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
           
            TUNsubscribe();
            UnSubscribe();
            RecreatePointTemperature();
            setMIN_MAX();
            Tsubscribe();
            recalcvalue1();
            recalcvalue2();
            updateflagsch();
            Subscribe();
            SetLabel();
            HasChanged = (isitchanged())||ElementEventArgs.GetBoolValueFromEventArg(eventArgs);
            ValueUpdate();
        }

        /// <summary>
        /// Recomputes both curves and the labels from the current temperatures and Basis without
        /// touching subscriptions or temperature bounds.
        /// </summary>
        public void recalc()
        {
            recalcvalue1();
            recalcvalue2();
            SetLabel();
        }
        /// <summary>
        /// Same as recalc but through the _n variants, which write every point with SetValue_n
        /// instead of the Value setter.
        /// </summary>
        public void recalc_n()
        {
            recalcvalue1_n();
            recalcvalue2_n();
            SetLabel();
        }
        /// <summary>
        /// For each point, raises property changes for its base values and temperature, then calls
        /// Upload on all three of its contents.
        /// </summary>
        public void ValueUpdate()
        {
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                this.OnPropertyChanged(() => item.pont11Base);
                this.OnPropertyChanged(() => item.pont21Base);
                this.OnPropertyChanged(() => item.Tempertature);
                item.Tempertature.Upload();
                item.Point11.Upload();
                item.Point21.Upload();
            }
        }
        /// <summary>
        /// Load fraction: 1 at Tmin and 0 at Tn. With Tn 20 and Tmin -30, an outdoor -9 gives (20 +
        /// 9) / 50 = 0.58. Above Tn the result is negative, and Math.Pow in TMain and TO then
        /// returns NaN; if Tn equals Tmin the float division yields infinity or NaN rather than
        /// throwing.
        /// </summary>
        protected float Q(float tnv)
        {
            return (Basis.Tn.Value - tnv) / (Basis.Tn.Value - Basis.Tmin.Value);
        }
        /// <summary>
        /// Mean of the two supply parameters; with T11 95 and T21 70 it is 82.5.
        /// </summary>
        protected float teta()
        {
            return 0.5F * (Basis.T11.Value + Basis.T21.Value);
        }
        /// <summary>
        /// At Q = 1 the terms collapse to T11 and at Q = 0 to Tn, so the curve runs from T11 at
        /// Tmin down to Tn at Tn. With T11 95, T21 70, Tn 20, Tmin -30 and outdoor -9: Q = 0.58,
        /// Q^0.8 ≈ 0.647, and the result is 20 + 62.5·0.647 + 12.5·0.58 ≈ 67.7.
        /// </summary>
        protected float TMain(float tnv)
        {
            float teta_val = teta();
            float Q_val = Q(tnv);
            return Basis.Tn.Value + ((teta_val - Basis.Tn.Value) * (float)Math.Pow(Q_val, my))
                    + ((Basis.T11.Value - teta_val) * Q_val);
        }
        /// <summary>
        /// Differs from TMain only in the linear term, so it reaches T21 at Tmin. Same inputs at
        /// -9: 20 + 40.4 − 12.5·0.58 ≈ 53.2.
        /// </summary>
        protected float TO(float tnv)
        {
            float teta_val = teta();
            float Q_val = Q(tnv);
            return Basis.Tn.Value + ((teta_val - Basis.Tn.Value) * (float)Math.Pow(Q_val, my))
                    + ((Basis.T21.Value - teta_val) * Q_val);
        }
        
        /// <summary>
        /// Exponent applied to Q in both TMain and TO, which bends the curve between its ends.
        /// </summary>
        protected const float my = 0.8f;
		/// <summary>
		/// These serve both as keys into keis and defaultvalue and as positions in Values: _tn_ (0)
		/// is the first point, at Tmin, and _t4_ (7) is the last, at Tn.
		/// </summary>
		protected const int _tn_ = 0;
		protected const int _th_ = 1;
		protected const int _TpMax_ = 2;
		protected const int _ToMax_ = 3;
		protected const int _t1_ = 4;
		protected const int _t2_ = 5;
		protected const int _t3_ = 6;
		protected const int _t4_ = 7;
        //=========================1-------------------------------------------
        public virtual void CreateValue1()
        {
            FloatContent tmp2;
            // The first point's Point11 equals Basis.T11 and is named by its rounded value; its
            // last argument (8) places it at flag slot 8.
            tmp2 = new FloatContent(Basis.T11.Value, ((int)Math.Round(Basis.T11.Value)).ToString(), Basis.T11.Min, Basis.T11.Max, 8);
            tmp2.OnlyOneStep = true;
            Values[_tn_].Point11 = tmp2;

            Values[_tn_].pont11Base = (int)Math.Round(Basis.T11.Value);
            FloatContent tmp;
            for (int i = 1; i <= _t3_; i++)
            {
                try
                {
                    // Inner points get the rounded TMain value, a range of Tn to T11, and flag
                    // slots 9-14. Any exception while building one sends that iteration to the
                    // catch.
                    tmp = new FloatContent((float)Math.Round(TMain(Values[i].Tempertature.Value)), (i).ToString(), Basis.Tn.Value, Basis.T11.Value, "{0:#0}", 8+i);
                    tmp.OnlyOneStep = true;
                    Values[i].Point11 = tmp;

                    Values[i].pont11Base = (int)Math.Round(TMain(Values[i].Tempertature.Value));
                }
                catch
                {
                    // Fallback builds a content from the stored default and caption under key i+4
                    // and places it on the following point, Values[i+1].
                    tmp = new FloatContent(defaultvalue[i+4], (keis[i+4]), Basis.Tn.Value+1, 150,"{0:#0.#}",8+i);
                    Values[i+1].Point11 = tmp;
                    Values[i + 1].pont11Base = (int)Math.Round(defaultvalue[i + 4]);
                }
            }
            // The last point's Point11 equals Basis.Tn, keeps Tn's own bounds and takes flag slot
            // 15.
            tmp = new FloatContent(Basis.Tn.Value, ((int)Math.Round(Basis.Tn.Value)).ToString(), Basis.Tn.Min, Basis.Tn.Max, "{0:#0}", 15);
            tmp.OnlyOneStep = true;
            Values[_t4_ + 0].Point11 = tmp;

            Values[_t4_].pont11Base = (int)Math.Round(Basis.Tn.Value);
            //=====================
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                item.Point11.OnlyOneStep = true;
            }

        }
        /// <summary>
        /// Brings Point11 of every point back in line with TMain after Basis or temperatures
        /// change. The end points take T11 and Tn directly, and the inner points take TMain of
        /// their temperature.
        /// </summary>
        public virtual void recalcvalue1()
        {
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                item.Point11.OnlyOneStep = true;
            }

            // AwayFromZero turns 67.5 into 68; the default rounding would give 68 here too, but
            // 66.5 would become 66 under it and 67 here.
            Values[_tn_].Point11.Value = (float)Math.Round(Basis.T11.Value,0, MidpointRounding.AwayFromZero);
            Values[_tn_].pont11Base = (int)Math.Round(Basis.T11.Value, 0, System.MidpointRounding.AwayFromZero);
            for (int i = _th_; i <= _t3_; i++)
            {
                try
                {
                    float tmp = (float)Math.Round(TMain(Values[i].Tempertature.Value), 0, MidpointRounding.AwayFromZero);
                    // Only writes when the rounded value differs, so unchanged points raise no
                    // change through the Value setter.
                    if (Values[i].Point11.Value != (float)Math.Round(tmp, 0, MidpointRounding.AwayFromZero))
                    {
                        // Bounds are reset before Value so the new value is assigned against the
                        // current Tn-T11 range rather than against the range left from an earlier
                        // Basis.
                        Values[i].Point11.Min = Basis.Tn.Value;
                        Values[i].Point11.Max = Basis.T11.Value;
                        Values[i].Point11.Value = (float)Math.Round(tmp, 0, MidpointRounding.AwayFromZero);
                    }
                    
                    // The base value is rewritten even when Value was left alone; it uses default
                    // rounding, unlike Value above.
                    Values[i].pont11Base = (int)Math.Round(TMain(Values[i].Tempertature.Value));
                }
                catch
                {
                    if (Values[i + 1].Point11.Value != defaultvalue[i+4])
                    {
                        Values[i + 1].Point11.Min = Basis.Tn.Value;
                        Values[i + 1].Point11.Max = Basis.T11.Value;

                        Values[i + 1].Point11.Value = defaultvalue[i + 4];
                    }
                  
                    if (Values[i + 1].pont11Base != (int)defaultvalue[i + 4])
                        Values[i + 1].pont11Base = (int)Math.Round(defaultvalue[i + 4]);
                }

            }
            // The last point is forced back to Tn whatever the loop did.
            Values[_t4_ + 0].Point11.Value = (float)Math.Round(Basis.Tn.Value, 0, MidpointRounding.AwayFromZero);
            Values[_t4_].pont11Base = (int)Math.Round(Basis.Tn.Value, 0, MidpointRounding.AwayFromZero);
        }
        public virtual void recalcvalue1_n()
        {
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                item.Point11.OnlyOneStep = true;
            }
            Values[_tn_].Point11.SetValue_n((float)Math.Round(Basis.T11.Value,0));
            Values[_tn_].pont11Base = (int)Math.Round(Basis.T11.Value, 0, System.MidpointRounding.AwayFromZero);
            for (int i = _th_; i <= _t4_; i++)
            {
                try
                {
                    float tmp = (float)Math.Round(TMain(Values[i].Tempertature.Value), 0, MidpointRounding.AwayFromZero);
                    
                        Values[i].Point11.Min = Basis.Tn.Value;
                        Values[i].Point11.Max = Basis.T11.Value;
                        Values[i].Point11.SetValue_n(tmp);
                        Values[i].pont11Base = (int)tmp;
                    
                   
                }
                catch
                {
                   
                        Values[i + 1].Point11.Min = Basis.Tn.Value;
                        Values[i + 1].Point11.Max = Basis.T11.Value;
                        Values[i + 1].Point11.SetValue_n(defaultvalue[i + 4]);
                        Values[i + 1].pont11Base = (int)Math.Round(defaultvalue[i + 4]);
                    
                }

            }
            Values[_t4_ + 0].Point11.SetValue_n(Basis.Tn.Value);
            Values[_t4_].pont11Base = (int)Math.Round(Basis.Tn.Value, 0, MidpointRounding.AwayFromZero);
        }

        //==========--2--===============================================================

        public virtual void recalcvalue2()
            
        {

            // Mirror of recalcvalue1 for Point21 using TO. The first point takes T21 unrounded and
            // the last takes Tn.
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                item.Point21.OnlyOneStep = true;
            }
            Values[_tn_].Point21.Value = Basis.T21.Value;
            Values[_tn_].pont21Base = (int)Math.Round(Basis.T21.Value);
            for (int i = _th_; i <= _t3_; i++)
            {
                try
                {
                    // Uses Math.Round's default to-even rule, so 52.5 becomes 52 here while
                    // recalcvalue2_n, with AwayFromZero, makes it 53.
                    float tmp = (float)Math.Round(TO(Values[i].Tempertature.Value), 0);
                    if (Values[i].Point21.Value != tmp)
                    {
                        // The upper bound is Basis.T11, not T21, so a Point21 may be set as high
                        // as the Point11 limit.
                        Values[i].Point21.Min = Basis.Tn.Value;
                        Values[i].Point21.Max = Basis.T11.Value;
                        Values[i].Point21.Value = tmp;
                    }
                    Values[i].pont21Base = (int)Math.Round(TO(Values[i].Tempertature.Value));
                }
                catch
                {
                    {
                        // Fallback writes the default and a Tn-T11 range into the following point
                        // only when its value differs.
                        if (Values[i + 1].Point21.Value != defaultvalue[i + 4])
                        {
                            Values[i + 1].Point21.Min = Basis.Tn.Value;
                            Values[i + 1].Point21.Max = Basis.T11.Value;
                            Values[i + 1].Point21.Value = defaultvalue[i + 4];
                        }
                        if (Values[i + 1].pont21Base != (int)Math.Round(defaultvalue[i + 4]))
                            Values[i + 1].pont21Base = (int)Math.Round(defaultvalue[i + 4]);
                       
                    }
                }
            }
            // The last point's Point21 is reset to Tn unrounded.
            Values[_t4_].Point21.Value = Basis.Tn.Value;
            Values[_t4_].pont21Base = (int)Math.Round(Basis.Tn.Value);
        }
        /// <summary>
        /// Same shape as recalcvalue1_n for Point21: bounds and values are written on every call.
        /// Its catch path only resets the following point's base value.
        /// </summary>
        public virtual void recalcvalue2_n()
        {

            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                item.Point21.OnlyOneStep = true;
            }
            Values[_tn_].Point21.SetValue_n((float)Math.Round(Basis.T21.Value,0,MidpointRounding.AwayFromZero));
            Values[_tn_].pont21Base = (int)Math.Round(Basis.T21.Value);
            for (int i = _th_; i <= _t4_; i++)
            {
                try
                {
                    float tmp = (float)Math.Round(TO(Values[i].Tempertature.Value), 0, MidpointRounding.AwayFromZero);
                    Values[i].Point21.Min = Basis.Tn.Value;
                    Values[i].Point21.Max = Basis.T11.Value;
                    Values[i].Point21.SetValue_n(tmp);
                    Values[i].pont21Base = (int)Math.Round(TO(Values[i].Tempertature.Value));
                }
                catch
                {
                    {
                        
                        Values[i + 1].pont21Base = (int)Math.Round(defaultvalue[i + 4]);

                    }
                }
            }
            Values[_t4_].Point21.SetValue_n(Basis.Tn.Value);
            Values[_t4_].pont21Base = (int)Math.Round(Basis.Tn.Value);
        }
        //=========================2-------------------------------------------
        public virtual void CreateValue2()
        {

            // The first Point21 takes T21 with a range from Tn.Min to T11.Max and flag slot 16.
            float t21 = Basis.T21.Value/*T21*/; FloatContent tmp;
            int t21Rounded =(int) Math.Round(Basis.T21.Value/*T21*/);
            tmp = new FloatContent(t21, t21Rounded.ToString(), Basis.Tn.Min, Basis.T11.Max ,16);
            tmp.OnlyOneStep = true;
            Values[_tn_].Point21 = tmp;

            Values[_tn_].pont21Base = (int)Math.Round(Basis.T21.Value);
            // Runs i from 0 to 5 and writes Values[i+1], so inner points 1-6 get flag slots 17-22
            // and values rounded from TO.
            for (int i = 0; i < _t3_; i++)
            {
                try
                {
                    float Tmax2 = Basis.T11.Value;
                    float point21Value =(float) Math.Round(TO(Values[i + 1].Tempertature.Value), 0);
                    int pointNum = i + 1;
                    tmp = new FloatContent(point21Value, pointNum.ToString(), Basis.Tn.Value, Tmax2, "{0:#0}", 16+i+1);
                    tmp.OnlyOneStep = true;
                    Values[i + 1].Point21 = tmp;
                    Values[i + 1].pont21Base = (int)Math.Round((float)Math.Round(TO(Values[i + 1].Tempertature.Value), 0));
                }
                catch
                {
                    float value_ = defaultvalue[i + 4];
                   
                    string name = keis[i + 4];
                    float T2_min = Basis.Tn.Value;
                    float T2_max = Basis.T11.Value;
                    String format = "{0:#0.#}";
                    FloatContent defaultPoint = new FloatContent(value_, name, T2_min, T2_max, format, 16+i+1);
                    Values[i + 1].Point21 = defaultPoint;
                    Values[i + 1].pont21Base = (int)Math.Round(defaultvalue[i + 4]);
                }
            }
            float tn = Basis.Tn.Value;
            int tnRounded = (int)Math.Round(Basis.Tn.Value);
            // The last Point21 takes Tn with Tn's own bounds and flag slot 23.
            tmp = new FloatContent(tn, tnRounded.ToString(), Basis.Tn.Min, Basis.Tn.Max, "{0:#0}",23);
            tmp.OnlyOneStep = true;
            Values[_t4_ + 0].Point21 = tmp;
            Values[_t4_].pont21Base = (int)Math.Round(Basis.Tn.Value);
            // The null checks let this loop pass points whose Point21 was not assigned.
            foreach (Termostat6.Unit.GraphzPoint item in Values)
            {
                if (item != null && item.Point21 != null)
                {
                    item.Point21.OnlyOneStep = true;
                }
            }

        }
        /// <summary>
        /// Fixed-index accessors for binding. A setter replaces the whole point in Values (an
        /// ObservableCollection replace) and notifies, but does not attach handlers to the new
        /// point's contents or redraw the plot.
        /// </summary>
        public Unit.GraphzPoint Point0_0
        {
            get
            {   return Values[0];   }
            set
            {
                Values[0] = value;
                this.OnPropertyChanged(() => Point0_0);
            }
        }
        public Unit.GraphzPoint Point0_1
        {
            get
            { return Values[1]; }
            set
            {
                Values[1] = value;
                this.OnPropertyChanged(() => Point0_1);
            }
        }
        public Unit.GraphzPoint Point0_2
        {
            get
            { return Values[2]; }
            set
            {
                Values[2] = value;
                this.OnPropertyChanged(() => Point0_2);
            }
        }
        public Unit.GraphzPoint Point0_3
        {
            get
            { return Values[3]; }
            set
            {
                Values[3] = value;
                this.OnPropertyChanged(() => Point0_3);
            }
        }
        public Unit.GraphzPoint Point0_4
        {
            get
            { return Values[4]; }
            set
            {
                Values[4] = value;
                this.OnPropertyChanged(() => Point0_4);
            }
        }
        public Unit.GraphzPoint Point0_5
        {
            get
            { return Values[5]; }
            set
            {
                Values[5] = value;
                this.OnPropertyChanged(() => Point0_5);
            }
        }
        public Unit.GraphzPoint Point0_6
        {
            get
            { return Values[6]; }
            set
            {
                Values[6] = value;
                this.OnPropertyChanged(() => Point0_6);
            }
        }
        public Unit.GraphzPoint Point0_7
        {
            get
            { return Values[7]; }
            set
            {
                Values[7] = value;
                this.OnPropertyChanged(() => Point0_7);
            }
        }

        /// <summary>
        /// Fixed-index accessors for each point's Point21. Setting one swaps the content object
        /// without subscribing it, so its changes reach no flag until Subscribe runs again.
        /// </summary>
        public FloatContent point1_0
        {
            get { return Values[0].Point21; }
            set
            {
                Values[0].Point21 = value;
                this.OnPropertyChanged(() => point1_0);
            }
        }
        public FloatContent point1_1
        {
            get { return Values[1].Point21; }
            set
            {
                Values[1].Point21 = value;
                this.OnPropertyChanged(() => point1_1);
            }
        }
        public FloatContent point1_2
        {
            get { return Values[2].Point21; }
            set
            {
                Values[2].Point21 = value;
                this.OnPropertyChanged(() => point1_2);
            }
        }
        public FloatContent point1_3
        {
            get { return Values[3].Point21; }
            set
            {
                Values[3].Point21 = value;
                this.OnPropertyChanged(() => point1_3);
            }
        }
        public FloatContent point1_4
        {
            get { return Values[4].Point21; }
            set
            {
                Values[4].Point21 = value;
                this.OnPropertyChanged(() => point1_4);
            }
        }

        public FloatContent point1_5
        {
            get { return Values[5].Point21; }
            set
            {
                Values[5].Point21 = value;
                this.OnPropertyChanged(() => point1_5);
            }
        }
        public FloatContent point1_6
        {
            get { return Values[6].Point21; }
            set
            {
                Values[6].Point21 = value;
                this.OnPropertyChanged(() => point1_6);
            }
        }
        public FloatContent point1_7
        {
            get { return Values[7].Point21; }
            set
            {
                Values[7].Point21 = value;
                this.OnPropertyChanged(() => point1_7);
            }
        }
       

        /// <summary>
        /// Stores the sender's error state at its indexarray_2 slot. A sender that is not
        /// IEXTContent, or an index outside the 30 slots, throws inside the try and is ignored, and
        /// HasError is still recomputed from all slots.
        /// </summary>
        protected virtual void Item_eHAS_Error(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent tmp = (IEXTContent)sender;
                HASError_GZ[tmp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs); ;
            }
            catch (Exception)
            { }
            HasError=hasitError();
        }
        /// <summary>
        /// Unlike Unchanged, this goes through the HasError and HasChanged setters, so their events
        /// and App.Eventpool notifications fire. The element contents keep their own changed state.
        /// </summary>
        public virtual void ClearFlag()
        {
            HasError = false;
            HasChanged = false;
            for(int i=0;i< HASChanged_GZ.Length;i++)
            {
                HASChanged_GZ[i] = false;
                HASError_GZ[i] = false;
            }
        }
        /// <summary>
        /// Records the sender's change flag at its slot and redraws the whole graph, so each
        /// accepted edit refreshes all four series. A failure in either step skips the rest of the
        /// try, but HasChanged is still recomputed.
        /// </summary>
        protected virtual void Item_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            try
            {
                IEXTContent tmp = (IEXTContent)sender;
                HASChanged_GZ[tmp.indexarray_2] = ElementEventArgs.GetBoolValueFromEventArg(eventArgs); ;
                Addpoints();
            }
            catch (Exception)
            { }
            
            HasChanged = isitchanged();
        }
        protected bool _HasChanged;
        /// <summary>
        /// Invoke runs the notifications synchronously on the dispatcher thread, so the caller
        /// waits for eHAS_Changed subscribers and App.Eventpool. A null Application.Current throws
        /// NullReferenceException here.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return _HasChanged;
            }
            set
            {
                _HasChanged = value;
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (eHAS_Changed != null)
                    {
                        eHAS_Changed(this, new ElementEventArgs(_HasChanged));
                    }
                    this.OnPropertyChanged(() => HasChanged);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasChanged.ToString(), new ElementEventArgs(new ActivateParam(ID,_HasChanged)));
                });
            }
        }
        protected bool _HasError;
        /// <summary>
        /// BeginInvoke at ContextIdle queues the notifications and returns at once. The lambda
        /// reads _HasError when it runs, so two quick sets can both report the later value.
        /// </summary>
        public bool HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                _HasError = value;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    if (eHAS_Error != null)
                    {
                        eHAS_Error(this, new ElementEventArgs(_HasError));
                    }
                    this.OnPropertyChanged(() => HasError);
                    App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.HasError.ToString(), new ElementEventArgs(new ActivateParam(ID, _HasError)));
                }));
            }
        }
        /// <summary>
        /// Returns at the first set slot; an all-false array gives false.
        /// </summary>
        protected bool isitchanged()
        {
            for (int i = 0; i < HASChanged_GZ.Length; i++)
            {
                if (HASChanged_GZ[i])
                {
                    return true;
                }
            }
            return false;
        }
        protected bool hasitError()
        {
            for (int i = 0; i < HASError_GZ.Length; i++)
            {
                if (HASError_GZ[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Detaches the point handlers from inner points 1-6, then runs UnSubscribe and
        /// TUNsubscribe to remove the Basis, point and temperature handlers across all eight
        /// points.
        /// </summary>
        public virtual void Dispose()
        {
            Basis.eHAS_Changed -= Item_eHAS_Changed;
            Basis.eHAS_Error -= Item_eHAS_Error;
            for (int i = 1; i < Values.Count() - 1; i++)
            {
                Values[i].Point11.eHAS_Changed -= Item_eHAS_Changed;
                Values[i].Point21.eHAS_Changed -= Item_eHAS_Changed;
                Values[i].Point11.eHAS_Changed -= Item1_eHAS_Changed;
                Values[i].Point21.eHAS_Changed -= Item2_eHAS_Changed;
                Values[i].Point11.eHAS_Error -= Item_eHAS_Error;
                Values[i].Point21.eHAS_Error -= Item_eHAS_Error;
            }
            UnSubscribe();
            TUNsubscribe();
        }
        /// <summary>
        /// Maps a Point11 flag slot back to its point: slot 10 gives Values[2], whose Point21 upper
        /// bound is then reset to Basis.T11. Senders outside slots 8-15 are ignored, and a sender
        /// that is not a FloatContent throws InvalidCastException.
        /// </summary>
        protected virtual void Item1_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            FloatContent tmp = (FloatContent)sender;
            if (tmp.indexarray_2 >= 8 && tmp.indexarray_2 < 16)
            {
                int i = tmp.indexarray_2 - 8;
                Values[i].Point21.Max = Basis.T11.Value;
            }
        }
        protected virtual void Item2_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            FloatContent tmp = (FloatContent)sender;
        }
        /// <summary>
        /// Re-chains neighbour bounds after an inner temperature changes. If the temperature at
        /// index 3 becomes -10, Values[4].Min and Values[2].Max become -10, and Values[3] gets new
        /// base values from TMain(-10) and TO(-10) before the graph is redrawn. Only indices 1-6
        /// are subscribed by Tsubscribe.
        /// </summary>
        protected virtual void Item3_eHAS_Changed(object sender, ElementEventArgs eventArgs)
        {
            IntContent tmp = (IntContent)sender;
            int temp = 0;
            temp = tmp.Value;
            {
                if (tmp.indexarray_2 < 8)
                {
                    int i = tmp.indexarray_2 + 1;
                    if (i <= 7)
                    {
                        Values[i].Tempertature.Min = temp;
                    }
                    if (i <= 7 && i > 1)
                    {
                        Values[i - 2].Tempertature.Max = temp;
                    }
                    {
                        Values[i - 1].pont11Base = (int)Math.Round(TMain(Values[i - 1].Tempertature.Value));
                        Values[i - 1].pont21Base = (int)Math.Round(TO(Values[i - 1].Tempertature.Value));
                    }
                    Addpoints();
                }
            }
        }

        //=================================6
        PlotModel graphModel { get; set; }
        /// <summary>
        /// Setting it notifies bindings; SetGraphModel assigns a fresh model each time it runs,
        /// dropping the previous one.
        /// </summary>
        public PlotModel GraphModel
        {
            get
            {
                return graphModel;
            }
            set
            {
                graphModel = value;
                this.OnPropertyChanged(() => GraphModel);
            }
        }
        /// <summary>
        /// Builds a new plot with two solid series for the curve values and two dotted ones for the
        /// base values, plus fixed axes.
        /// </summary>
        public void SetGraphModel()
        {
            OxyColor textcolor = OxyColor.FromArgb(0xFF, 0x00, 0x00, 0x00);
            OxyColor bordercolor = OxyColor.FromArgb(0xFF, 0x00, 0x00, 0x00);
            
             GraphModel = new ViewResolvingPlotModel
             {
                 Title = "Температурный график",
                 TextColor = textcolor,
                 PlotAreaBorderColor =bordercolor,
             };
            // Series 0 in Addpoints: Point11 values, drawn solid with hollow markers.
            var line1 = new LineSeries()
            {
                StrokeThickness = 2,
                MarkerSize = 8,
                MarkerType = MarkerType.Circle,
                CanTrackerInterpolatePoints = false,
               
                MarkerStroke = OxyColor.FromArgb(0xFF, 0xFF, 0x00, 0x00),
                MarkerStrokeThickness=2,
                MarkerFill =   OxyColor.FromArgb(0x00, 0x00, 0x00, 0x00),
                LineStyle = LineStyle.Solid,
                Color = OxyColor.FromArgb(0xFF, 0xFF, 0x00, 0x00)
            };

            // Series 2: pont11Base values, drawn dotted with small filled markers.
            var lineFalse1 = new LineSeries()
            {
                StrokeThickness = 2,
                MarkerSize = 4,
                MarkerFill = OxyColor.FromArgb(0xFF, 0xFF, 0x69, 0x69),
                LineStyle = LineStyle.Dot,
               
                MarkerType = MarkerType.Circle,
                Color = OxyColor.FromArgb(0xFF, 0xFF, 0x69, 0x69)
            };
            // Series 1: Point21 values, drawn solid with hollow markers.
            var line2 = new LineSeries()
            {
                MarkerSize = 8,
                MarkerStroke = OxyColor.FromArgb(0xFF, 0x00, 0x00, 0xFF),
                MarkerStrokeThickness = 2,
                MarkerFill = OxyColor.FromArgb(0x00, 0x00, 0x00, 0x00),
                LineStyle = LineStyle.Solid,
                StrokeThickness = 2,
                MarkerType = MarkerType.Circle,
                 CanTrackerInterpolatePoints=false,
               
                Color = OxyColor.FromArgb(0xFF, 0x00, 0x00, 0xFF)
            };
            // Series 3: pont21Base values, drawn dotted.
            var lineFalse2 = new LineSeries()
            {
                MarkerType = MarkerType.Circle,
                MarkerSize = 4,
                MarkerFill = OxyColor.FromArgb(0xFF, 0x77, 0x19, 0xFF),
                LineStyle = LineStyle.Dot,
                Color = OxyColor.FromArgb(0xFF, 0x77, 0x19, 0xFF)
            };

            GraphModel.Axes.Clear();
            try
            {
                GraphModel.Axes.RemoveAt(0);
            }
            catch
            {

            }
            // Zoom and pan are disabled on both axes, so the view follows the data range on each
            // redraw.
            var yaxisline1 = new LinearAxis()
            {
                IsZoomEnabled = false,
                IsPanEnabled = false,
                Position = OxyPlot.Axes.AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = OxyColor.FromArgb(0xFF, 0x3F, 0x3F, 0x3F),
                Title = "Температура смеси",
                TextColor = textcolor
            };
            var xaxisline = new OxyPlot.Axes.LinearAxis()
            {
                IsZoomEnabled = false,
                IsPanEnabled = false,
                Position = OxyPlot.Axes.AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Dot,
                MajorStep = 5,
                MajorGridlineColor = OxyColor.FromArgb(0xFF, 0x3F, 0x3F, 0x3F),
                Title = "Температура на улице",
                TextColor = textcolor
            };
            GraphModel.Axes.Add(yaxisline1);
            GraphModel.Axes.Add(xaxisline);
            // The order these are added fixes the series indices that Addpoints and updatePoint
            // rely on.
            GraphModel.Series.Add(line1);
            GraphModel.Series.Add(line2);
            GraphModel.Series.Add(lineFalse1);
            GraphModel.Series.Add(lineFalse2);

        }
        /// <summary>
        /// Rebuilds all four series from Values. It requires SetGraphModel to have run and the
        /// series order set there, and every point's Tempertature, Point11 and Point21 to exist.
        /// </summary>
        public void Addpoints()
        {
            (GraphModel.Series[0] as LineSeries).Points.Clear();
            (GraphModel.Series[1] as LineSeries).Points.Clear();
            (GraphModel.Series[2] as LineSeries).Points.Clear();
            (GraphModel.Series[3] as LineSeries).Points.Clear();
      // The x coordinate is the outdoor temperature; the curve values are rounded for display,
      // while the base values are already whole numbers.
      for (int i = 0; i <= _t4_; i++)
            {
                (GraphModel.Series[0] as LineSeries).Points.Add(new DataPoint(Values[i].Tempertature.Value, Math.Round(Values[i].Point11.Value)));
                (GraphModel.Series[1] as LineSeries).Points.Add(new DataPoint(Values[i].Tempertature.Value, Math.Round(Values[i].Point21.Value)));

                (GraphModel.Series[2] as LineSeries).Points.Add(new DataPoint(Values[i].Tempertature.Value, (double)Values[i].pont11Base));
                (GraphModel.Series[3] as LineSeries).Points.Add(new DataPoint(Values[i].Tempertature.Value, (double)Values[i].pont21Base));
            }
            // InvalidatePlot(true) makes the plot re-read the series data, not just repaint.
            GraphModel.InvalidatePlot(true);
            this.OnPropertyChanged(() => GraphModel);
        }
        /// <summary>
        /// Replaces one point in each series in place. Each series must already hold more than num
        /// points, as Addpoints leaves them; otherwise RemoveAt throws ArgumentOutOfRangeException.
        /// </summary>
        private void updatePoint(int num)
        {
            (GraphModel.Series[0] as LineSeries).Points.RemoveAt(num);
            (GraphModel.Series[0] as LineSeries).Points.Insert(num, new DataPoint(Values[num].Tempertature.Value, Math.Round(Values[num].Point11.Value)));

            (GraphModel.Series[1] as LineSeries).Points.RemoveAt(num);
            (GraphModel.Series[1] as LineSeries).Points.Insert(num, new DataPoint(Values[num].Tempertature.Value, Math.Round(Values[num].Point21.Value)));

            (GraphModel.Series[2] as LineSeries).Points.RemoveAt(num);
            (GraphModel.Series[2] as LineSeries).Points.Insert(num, new DataPoint(Values[num].Tempertature.Value, (double)Values[num].pont11Base));

            (GraphModel.Series[3] as LineSeries).Points.RemoveAt(num);
            (GraphModel.Series[3] as LineSeries).Points.Insert(num, new DataPoint(Values[num].Tempertature.Value, (double)Values[num].pont21Base));
        }

        /// <summary>
        /// Alias for Unchanged: resets contents and flags without raising the HasChanged or
        /// HasError events.
        /// </summary>
        internal void FlagClear()
        {
            Unchanged();
        }

        /// <summary>
        /// Signature shared by eHAS_Changed and the element change handlers; the event args carry
        /// the flag read with ElementEventArgs.GetBoolValueFromEventArg.
        /// </summary>
        public delegate void ContentChangedHandler(object sender, ElementEventArgs eventArgs);
        public delegate void ContentErrorHandler(object sender, ElementEventArgs eventArgs);
    }
}
