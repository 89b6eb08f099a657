/*
 * A serial-port device whose port and Modbus address come from the DevSettings section. The base
 * constructor calls OnCreate, which marks it Dev720, before this class's constructor body runs.
 * Each call to LoadParams builds a new SerialPort.
 */
using System;
using System.IO.Ports;
using Termostat.Common.Interfaces;
using Termostat.Drivers;
using Termostat6.Interfaces;

namespace Termostat6.Drivers.MDev
{
	/// <summary>
	///     Прибор на последовательном порту: порт и адрес Modbus из раздела DevSettings настроек программы
	/// </summary>
	public class MechanismDev : FDevBase
	{
		const string Section = "DevSettings";

		public MechanismDev(IUniversalSettings __Settings) : base(__Settings)
		{
		}

		public SerialPort Port { get; private set; }
		public int Address { get; private set; }

		public override void OnCreate()
		{
			_CT = ConnectionType.Dev720;
		}

		public override void LoadParams(bool isopen = false)
		{
			// If a key is missing, Getbykey returns null and int.Parse or Enum.Parse throws.
			// Parity and StopBits must be enum member names such as None or One.
			Port = new SerialPort(Settings.Getbykey(Section, "PortName"), int.Parse(Settings.Getbykey(Section, "BaudRate")),
				(Parity)Enum.Parse(typeof(Parity), Settings.Getbykey(Section, "Parity")), int.Parse(Settings.Getbykey(Section, "DataBits")),
				(StopBits)Enum.Parse(typeof(StopBits), Settings.Getbykey(Section, "StopBits")));
			// молчащий прибор не держит порт дольше ReadTimeout
			Port.ReadTimeout = Port.WriteTimeout = int.Parse(Settings.Getbykey(Section, "ReadTimeout"));
			Address = int.Parse(Settings.Getbykey(Section, "Address"));
		}

		public override void Dispose()
		{
			Port?.Dispose();
		}
	}
}
