namespace Termostat6.Model
{
    /// <summary>
    /// Какие параметры корректора есть у схемы: [конфигурация-1, схема-1, параметр].
    /// Параметры: 0 К2 (влияние Т обратки), 1 Кпм (влияние Т помещения), 2 ПИД, 3 Т заданная, 4 dТнв, 5 dТпм, 6 ∆Тр.
    /// Схемы 9..11 - ГВС: Т ГВС и ПИД. Схемы 1..8 - СО: ПИД, dТнв и ∆Тр всегда; К2, если в конфигурации есть датчик Т21
    /// (конфигурации 2, 3); Кпм, Т помещения и dТпм, если есть датчик Тпм (конфигурации 1, 3).
    /// </summary>
    public static class CorrectorFlags
    {
        public static readonly bool[,,] Flags_2 = Create();

        private static bool[,,] Create()
        {
            bool[,,] flags = new bool[9, 11, 7];
            for (int cfg = 0; cfg < 9; cfg++)
                for (int shema = 0; shema < 11; shema++)
                {
                    bool gvs = shema >= 8, room = cfg == 0 || cfg == 2, back = cfg == 1 || cfg == 2;
                    bool[] f = { !gvs && back, !gvs && room, true, gvs || room, !gvs, !gvs && room, !gvs };
                    for (int k = 0; k < f.Length; k++)
                        flags[cfg, shema, k] = f[k];
                }
            return flags;
        }
    }
}
