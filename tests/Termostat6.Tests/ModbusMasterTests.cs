/*
 * Runs ModbusMaster against a simulated slave at address 5 behind a Linux pseudo-terminal. Device
 * opens the master side through libc and points the master's SerialPort at the slave-side name. A
 * background thread reads each request, drops frames with another address or a wrong CRC, and
 * answers function 3 reads, 16 writes and 0x41 archive requests from its own register array. The
 * tests drive exchanges and check the bytes sent, the values returned, and HasError/ERRNO after
 * bad CRC, exception and silent replies. Device must be disposed so the port closes and the thread
 * ends.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Termostat6.ModBus;
using Xunit;

namespace Termostat6.Tests
{
    public class ModbusMasterTests
    {
        // A 720 at address 5 on the far end of a Linux pseudo-terminal: holding registers 0..2999 (high byte first on the
        // line), an hourly archive whose record carries the requested date, other archives empty (all 0xFF).
        private sealed class Device : IDisposable
        {
            /// <summary>
            /// These libc imports tie Device to Unix-like systems that have pseudo-terminals.
            /// </summary>
            [DllImport("libc")] private static extern int posix_openpt(int flags);
            [DllImport("libc")] private static extern int grantpt(int fd);
            [DllImport("libc")] private static extern int unlockpt(int fd);
            [DllImport("libc")] private static extern IntPtr ptsname(int fd);
            [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
            [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
            [DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
            [DllImport("libc")] private static extern nint read(int fd, byte[] buf, nint count);
            [DllImport("libc")] private static extern nint write(int fd, byte[] buf, nint count);
            [DllImport("libc")] private static extern int close(int fd);

            public readonly ModbusMaster Mb = new ModbusMaster();
            public readonly ushort[] Regs = new ushort[3000];
            public readonly byte[] HourRecord = Enumerable.Range(0, 152).Select(i => (byte)i).ToArray();
            public byte[] LastRequest;
            /// <summary>
            /// Volatile because the test thread sets these flags while the server thread reads
            /// them.
            /// </summary>
            public volatile bool Silent, BadCrc;
            private readonly int fd;
            private readonly Thread thread;

            public Device()
            {
                fd = posix_openpt(0x102); // O_RDWR | O_NOCTTY
                // grantpt and unlockpt must succeed before the slave side can be opened by name.
                Assert.True(fd >= 0 && grantpt(fd) == 0 && unlockpt(fd) == 0);
                var termios = new byte[256];
                tcgetattr(fd, termios);
                // Raw mode stops the terminal layer from echoing or translating bytes, which would
                // corrupt binary frames.
                cfmakeraw(termios);
                tcsetattr(fd, 0, termios);
                Mb.Port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(fd))) { ReadTimeout = 5000 };
                Assert.True(Mb.Open());
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            /// <summary>
            /// read may return fewer bytes than asked, so this loops until count bytes have
            /// arrived, or returns false when read gives 0 or an error.
            /// </summary>
            private bool Take(byte[] buffer, int offset, int count)
            {
                var chunk = new byte[count];
                for (int n; count > 0; offset += n, count -= n)
                {
                    if ((n = (int)read(fd, chunk, count)) <= 0)
                        return false; // the port was closed
                    Array.Copy(chunk, 0, buffer, offset, n);
                }
                return true;
            }

            private void Serve()
            {
                var rq = new byte[300];
                // Seven bytes are enough to see the function code and, for function 16, the byte
                // count in rq[6].
                while (Take(rq, 0, 7))
                {
                    // Frame length by function: 16 is 7 header bytes, the data and 2 CRC bytes, so
                    // writing 2 registers (rq[6] = 4) gives 13. 0x41 is a fixed 16 bytes;
                    // everything else is 8.
                    int length = rq[1] == 16 ? 9 + rq[6] : rq[1] == 0x41 ? 16 : 8;
                    if (!Take(rq, 7, length - 7))
                        return;
                    // Recorded before the address and CRC checks, so a test can see a request even
                    // when it is dropped.
                    LastRequest = rq.Take(length).ToArray();
                    var crc = new byte[2];
                    // CRC over all but the last two bytes; the low byte crc[0] is compared first
                    // on the line.
                    Mb.GetCRC(rq, ref crc, 0, length - 2);
                    if (Silent || rq[0] != 5 || crc[0] != rq[length - 2] || crc[1] != rq[length - 1])
                        continue; // a real slave ignores frames not for it or damaged
                    int start = rq[2] << 8 | rq[3], count = rq[4] << 8 | rq[5];
                    byte[] answer;
                    // Example: start 2006, count 2 gives 5, 3, 4, then each register high byte
                    // first.
                    if (rq[1] == 3 && start + count <= Regs.Length)
                        answer = new byte[] { 5, 3, (byte)(2 * count) }.Concat(Regs.Skip(start).Take(count).SelectMany(r => new[] { (byte)(r >> 8), (byte)r })).ToArray();
                    else if (rq[1] == 16 && start + count <= Regs.Length)
                    {
                        for (int i = 0; i < count; i++)
                            Regs[start + i] = (ushort)(rq[7 + 2 * i] << 8 | rq[8 + 2 * i]);
                        // A write reply echoes the address, function, start and count.
                        answer = rq.Take(6).ToArray();
                    }
                    else if (rq[1] == 0x41)
                    {
                        // Only rq[4] == 1 gives a record: the 8 date bytes from the request, then
                        // HourRecord from offset 8, 152 bytes in all. Any other value gives 16
                        // bytes of 0xFF.
                        byte[] record = rq[4] == 1 ? rq.Skip(6).Take(8).Concat(HourRecord.Skip(8)).ToArray() : Enumerable.Repeat((byte)0xFF, 16).ToArray();
                        answer = new byte[] { 5, 0x41, (byte)record.Length }.Concat(record).ToArray();
                    }
                    else
                        answer = new byte[] { 5, (byte)(rq[1] | 0x80), 2 }; // illegal data address
                    Mb.GetCRC(answer, ref crc, 0, answer.Length);
                    answer = answer.Concat(crc).ToArray();
                    // Flipping one bit of the last CRC byte makes the master reject an otherwise
                    // valid answer.
                    if (BadCrc)
                        answer[answer.Length - 1] ^= 1;
                    write(fd, answer, answer.Length);
                }
            }

            public void Dispose()
            {
                // Closing the port first makes the pending read fail, so Serve returns before the
                // join; the fd is closed last.
                Mb.Close();
                thread.Join(5000);
                close(fd);
            }
        }

        [Fact]
        public void CrcIsModbusAndComparesWithTheDeviceRegisters()
        {
            var mb = new ModbusMaster();
            var crc = new byte[4];
            // Offset 1 and length 9 skip the leading 'x', which checks that GetCRC honours its
            // offset. Only crc[0..1] are written.
            mb.GetCRC(Encoding.ASCII.GetBytes("x123456789"), ref crc, 1, 9);
            Assert.Equal(new byte[] { 0x37, 0x4B, 0, 0 }, crc); // the CRC-16/MODBUS check value 0x4B37
            Assert.True(mb.EqualsCRC(new byte[] { 0x37, 0x4B, 0, 0 }, crc)); // regs 2000-2001 as read
            // The same bytes in swapped order must not match.
            Assert.False(mb.EqualsCRC(new byte[] { 0x4B, 0x37, 0, 0 }, crc));
        }

        [Fact]
        public void ReadAndWriteCarryTheDeviceMemoryImage()
        {
            using var dev = new Device();
            // 150125 is 0x24A6D, so register 2006 holds 0x4A6D and register 2007 holds 0x0002.
            dev.Regs[2006] = 150125 & 0xFFFF;
            dev.Regs[2007] = 150125 >> 16;
            Assert.True(dev.Mb.Open()); // already open: harmless
            // The third argument counts registers: 2 registers give the 4 bytes that BitConverter
            // reads back as the original value.
            Assert.Equal(150125u, BitConverter.ToUInt32(dev.Mb.ReadBytesnoTryMassive_not_reopen(5, 2006, 2), 0));
            Assert.Equal(new byte[] { 5, 3, 0x07, 0xD6, 0, 2 }, dev.LastRequest.Take(6));

            byte[] image = BitConverter.GetBytes(0x11223344u).Concat(BitConverter.GetBytes(21.5f)).ToArray();
            ushort[] regs = dev.Mb.BytesToUshortU(image, 0, image.Length);
            Assert.True(dev.Mb.WriteBytes(5, 104, (ushort)regs.Length, regs));
            Assert.Equal(new ushort[] { 0x3344, 0x1122 }, dev.Regs.Skip(104).Take(2));
            Assert.Equal(image, dev.Mb.ReadBytesnoTryMassive_not_reopen(5, 104, 4));
            Assert.False(dev.Mb.HasError);
        }

        [Fact]
        public void ArchiveRequestSendsItsFieldsAndGetsTheRecordOrAllFF()
        {
            using var dev = new Device();
            byte[] date = { 0xE9, 0x07, 3, 14, 10, 59, 59, 0 };
            byte[] record = dev.Mb.getArhive(5, 1, 1, 0, date);
            // The request line carries the address, 0x41, four bytes from the next arguments and
            // then the date unchanged.
            Assert.Equal(new byte[] { 5, 0x41, 0, 1, 1, 0 }.Concat(date), dev.LastRequest.Take(14));
            Assert.Equal(date.Concat(dev.HourRecord.Skip(8)), record);

            // no record: all 0xFF, which ProtocolDev.GetArhive turns into ERRNO -4
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 16), dev.Mb.getArhive(5, 3, 2, 0, null));
            Assert.False(dev.Mb.HasError);
        }

        [Fact]
        public void FailedExchangeSetsTheErrorAndGivesNull()
        {
            using var dev = new Device();
            dev.BadCrc = true;
            Assert.Null(dev.Mb.ReadBytesnoTryMassive_not_reopen(5, 0, 2));
            Assert.True(dev.Mb.HasError);
            Assert.Equal(-2, dev.Mb.ERRNO);

            dev.BadCrc = false;
            // 2990 + 20 exceeds the 3000 registers, so the device returns an exception reply with
            // code 2.
            Assert.False(dev.Mb.WriteBytes(5, 2990, 20, new ushort[20])); // exception reply: past the registers
            Assert.Equal(2, dev.Mb.ERRNO);
            Assert.NotNull(dev.Mb.ReadBytesnoTryMassive_not_reopen(5, 0, 2)); // the next exchange clears the error
            Assert.False(dev.Mb.HasError);
            Assert.Equal(0, dev.Mb.ERRNO);

            dev.Silent = true;
            // A short timeout lets the silent case fail quickly; no answer at all gives ERRNO -1.
            dev.Mb.Port.ReadTimeout = 300;
            Assert.Null(dev.Mb.getArhive(5, 2, 1, 0, null));
            Assert.True(dev.Mb.HasError);
            Assert.Equal(-1, dev.Mb.ERRNO);
        }
    }
}
