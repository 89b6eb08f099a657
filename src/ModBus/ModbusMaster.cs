using System.IO.Ports;
using System.Linq;

namespace Termostat6.ModBus
{
	/// <summary>
	///     Ведущий Modbus RTU на последовательном порту. Регистры на линии идут старшим байтом вперёд, CRC-16/Modbus младшим.
	///     Чтение (03) и запись (16) отдают и принимают образ памяти прибора: младший байт каждого регистра первым.
	///     Запрос архива, функция 0x41: адрес, 0x41, тип запроса (u16, старший байт первым), тип архива (u8), канал (u8),
	///     дата (8 байт как в записи, нули без даты), CRC. Ответ: адрес, 0x41, N, запись из N байт как в памяти прибора, CRC;
	///     записи нет — N байт 0xFF. Исключение: адрес, функция | 0x80, код, CRC.
	///     ERRNO: -1 нет ответа, -2 неверный ответ, иначе код исключения прибора (-4 «записи нет» ставит вызывающий).
	/// </summary>
	public class ModbusMaster
	{
		public SerialPort Port { get; set; }
		public bool HasError { get; set; }
		public int ERRNO { get; set; }

		public bool Open()
		{
			try
			{
				if (!Port.IsOpen)
					Port.Open();
				return true;
			}
			catch
			{
				HasError = true;
				ERRNO = -1;
				return false;
			}
		}

		public bool Close()
		{
			if (Port.IsOpen)
				Port.Close();
			return true;
		}

		public byte[] ReadBytesnoTryMassive_not_reopen(byte address, ushort start, ushort registers)
		{
			byte[] answer = Exchange(new byte[] { address, 3, (byte)(start >> 8), (byte)start, (byte)(registers >> 8), (byte)registers, 0, 0 }, true);
			if ((answer != null) && (answer[2] != registers * 2))
				answer = Fail(-2);
			if (answer == null)
				return null;
			byte[] image = new byte[registers * 2];
			for (int i = 0; i < image.Length; i++)
				image[i] = answer[3 + (i ^ 1)];
			return image;
		}

		public bool WriteBytes(byte address, ushort start, ushort registers, ushort[] values)
		{
			return Write(address, start, registers, values, true);
		}

		public bool WritenoConvBytes(byte address, ushort start, ushort registers, ushort[] values)
		{
			return Write(address, start, registers, values, false);
		}

		// conv: значение регистра на линию старшим байтом вперёд, как положено в Modbus; без conv — как лежит в памяти
		private bool Write(byte address, ushort start, ushort registers, ushort[] values, bool conv)
		{
			byte[] frame = new byte[9 + registers * 2];
			new byte[] { address, 16, (byte)(start >> 8), (byte)start, (byte)(registers >> 8), (byte)registers, (byte)(registers * 2) }.CopyTo(frame, 0);
			int hi = conv ? 0 : 1;
			for (int i = 0; i < registers; i++)
			{
				frame[7 + 2 * i + hi] = (byte)(values[i] >> 8);
				frame[8 + 2 * i - hi] = (byte)values[i];
			}
			return Exchange(frame, false) != null;
		}

		public byte[] getArhive(byte address, ushort typeRequest, byte typeArch, byte channel, byte[] dateTime)
		{
			byte[] frame = new byte[16];
			new byte[] { address, 0x41, (byte)(typeRequest >> 8), (byte)typeRequest, typeArch, channel }.CopyTo(frame, 0);
			if (dateTime != null)
				dateTime.CopyTo(frame, 6);
			byte[] answer = Exchange(frame, true);
			return answer == null ? null : answer.Skip(3).Take(answer[2]).ToArray();
		}

		// регистры из образа памяти: младший байт первым
		public ushort[] BytesToUshortU(byte[] value, int offset, int count)
		{
			ushort[] result = new ushort[count / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = (ushort)(value[offset + 2 * i] | (value[offset + 2 * i + 1] << 8));
			return result;
		}

		public void GetCRC(byte[] data, ref byte[] crc, int offset, int length)
		{
			ushort value = CRC16(data, offset, length);
			crc[0] = (byte)value;
			crc[1] = (byte)(value >> 8);
		}

		// CRC конфигурации в регистрах 2000-2001: 16 бит в младшей половине
		public bool EqualsCRC(byte[] a, byte[] b)
		{
			return (a[0] == b[0]) && (a[1] == b[1]);
		}

		private static ushort CRC16(byte[] data, int offset, int length)
		{
			ushort crc = 0xFFFF;
			for (int i = offset; i < offset + length; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
					crc = (ushort)(((crc & 1) != 0) ? ((crc >> 1) ^ 0xA001) : (crc >> 1));
			}
			return crc;
		}

		private byte[] Fail(int errno)
		{
			HasError = true;
			ERRNO = errno;
			return null;
		}

		// Шлёт кадр (два последних байта — место под CRC) и принимает ответ; counted: третий байт ответа — число байт данных
		private byte[] Exchange(byte[] frame, bool counted)
		{
			HasError = false;
			ERRNO = 0;
			try
			{
				ushort crc = CRC16(frame, 0, frame.Length - 2);
				frame[frame.Length - 2] = (byte)crc;
				frame[frame.Length - 1] = (byte)(crc >> 8);
				Port.DiscardInBuffer();
				Port.Write(frame, 0, frame.Length);
				byte[] answer = new byte[260];
				Receive(answer, 0, 3);
				int length = 5 + (((answer[1] & 0x80) != 0) ? 0 : counted ? answer[2] : 3);
				Receive(answer, 3, length - 3);
				if ((answer[0] != frame[0]) || ((answer[1] & 0x7F) != frame[1]) || (CRC16(answer, 0, length - 2) != (answer[length - 2] | (answer[length - 1] << 8))))
					return Fail(-2);
				if ((answer[1] & 0x80) != 0)
					return Fail(answer[2]);
				return answer.Take(length).ToArray();
			}
			catch
			{
				return Fail(-1);
			}
		}

		// читает ровно count байт; по истечении Port.ReadTimeout — TimeoutException
		private void Receive(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = Port.Read(buffer, offset, count);
				offset += n;
				count -= n;
			}
		}
	}
}
