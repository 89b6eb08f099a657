/*
 * Lists device and file connection kinds, and the disposable device contract holding one kind and
 * its settings.
 */
using System;
using Termostat.Common.Interfaces ;

namespace Termostat6.Interfaces
{
    public enum ConnectionType
    {
        /// <summary>
        /// The not-connected kinds are negative, unlike every device and file code.
        /// </summary>
        noConnect = -1,
        noConnect_=-2,
        noConnect_24=-3,
        noConnect_720=-4,
        Dev710old=0x00,
        Dev710new=0x10,
        Dev710=0x0100,
        Dev710_2=0x0200,
        Dev710_23=0x0400,
        Dev710_24=0x0400+2,
        Dev720=0x02,
        DevPCU = 0x1000,
         File710old =0xA000,
        File710new = 0xA000+0x1010,
        /// <summary>
        /// Adds 0xA000 and 0x1000 to Dev710's 0x0100, giving 0xB100.
        /// </summary>
        File710=0xA000+0x1000+0x100,
        File710_2=0xA000 + 0x1000 + 0x200,
        File710_23 = 0xA000 + 0x1000 + 0x400,
        File710_24 = 0xA000 + 0x1000 + 0x400+2,
        File720 = 0xA000+2,
        FilePCU = 0xD000,
    }

    public interface IDev:IDisposable
    {
        ConnectionType CT { get; set; }
     
        
        IUniversalSettings Settings { get; set; }

        bool SetConectSettings();
    }
}
