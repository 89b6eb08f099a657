using System;
using System.Collections.Generic;
using Termostat.ContentClasess;
using Termostat6.Unit;

namespace Termostat6.Model
{
    /// <summary>
    /// Диагностика: калибровка AI, сопротивления и температуры датчиков, ток АЦП, время и заводской номер прибора, калибровочные константы.
    /// </summary>
    public class Diagnostics : BaseModel
    {
        public Diagnostics()
        {
            AIs = new[] { new Kalibpoint(1), new Kalibpoint(2) };
            curDatT = new CurDatTSteam[5];
            for (int i = 0; i < 5; i++)
                curDatT[i] = new CurDatTSteam(i + 1);
            SerNum = new EXTContent<string> { Name = "Заводской номер", UndoValue = new Stack<string>(), RedoValue = new Stack<string>() };
            K = new uint[6];
            Rref = new float[2];
        }

        public Kalibpoint[] AIs { get; set; }
        public CurDatTSteam[] curDatT { get; set; }
        /// <summary>
        /// Ток АЦП, мА.
        /// </summary>
        public float Iadc { get; set; }
        public DateTime CurrentDtime { get; set; }
        public EXTContent<string> SerNum { get; set; }
        public uint[] K { get; set; }
        public float Offset { get; set; }
        public float[] Rref { get; set; }
        public uint Hz { get; set; }
        public uint offset_2 { get; set; }

        /// <summary>
        /// Показать значения, записанные из прибора.
        /// </summary>
        public void calculate()
        {
            OnPropertyChanged(() => AIs);
            OnPropertyChanged(() => curDatT);
            OnPropertyChanged(() => Iadc);
            OnPropertyChanged(() => CurrentDtime);
            OnPropertyChanged(() => SerNum);
            OnPropertyChanged(() => K);
            OnPropertyChanged(() => Offset);
            OnPropertyChanged(() => Rref);
            OnPropertyChanged(() => Hz);
            OnPropertyChanged(() => offset_2);
        }
    }
}
