using System.Collections.Generic;
using Termostat.Common;

namespace Termostat6.Common
{
    /// <summary>
    /// Состояние привода (слово st_vlv): текст на каждый установленный бит, младшие первыми.
    /// </summary>
    public class VLVTranslator
    {
        public class Item
        {
            public string Text { get; set; }
        }

        public IEnumerable<Item> Nstarnslate(uint st_vlv)
        {
            for (int i = 0; i < 32; i++)
                if (st_vlv.GetBit(i))
                    yield return new Item { Text = i == 12 ? "Открытие" : i == 13 ? "Закрытие" : i.ToString() };
        }
    }
}
