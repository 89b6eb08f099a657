/*
 * Talks to a monitoring device over the shared link App.mb, addressed by the Address of the
 * MechanismDev behind Device. It checks the firmware version on connect, reads and writes the
 * settings block and two profile blocks, reads current and diagnostic values, walks the hour, NS
 * and event archives record by record, and sends numbered commands as a 12-byte block written at
 * 3000. Most operations open the link, exchange data and close it in finally, leaving their
 * outcome in a field such as isreadOK, current, WriteResult, commandsend, timeset, snum, diag,
 * DT_Rage or an archive buffer. A matching ...Compleat method later reads that field and fires
 * either a completion or a Break event on App.Eventpool, so it must run after its work method. The
 * archive readers share one loop: an opening request (2, 3, or 1 with a date), then requests 4, 5
 * or 7 until GetArhive reports ERRNO -4, a requested count is reached, or App.Cancellation is set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Termostat.Common;
using Termostat6.Common;
using Termostat6.Data;
using Termostat6.Interfaces;
using Termostat6.Unit;
using UEventPools;

#endregion

namespace Termostat6.Drivers.MDev
{
	/// <summary>
	///     Класс реализует взаимодействие с приборами мониторинга Термостат-2к
	/// </summary>
	public class ProtocolDev : Protocol
	{
		/// <summary>
		/// Outcome of SaveToDev. -3 means the value at 148 was non-zero. -1 means the device CRC
		/// already equals the new image's CRC. -2 means a block write failed. 1 means the CRC read
		/// back after writing matches. 2 is set whenever the address and baud rate block was
		/// written. 0 means none of these applied, which includes read errors. SaveToDevCompleat
		/// counts only values above zero as success.
		/// </summary>
		public int WriteResult = 0;
		/// <summary>
		/// Cleared by each archive reader once its loop ends without an exception.
		/// </summary>
		protected bool needRecreateHourbuffer = false;
		// Ошибки работы с прибором
		private string
		ErrorModBusStatus;
		/// <summary>
		/// Code page passed to Encoding.GetEncoding when CMD22 encodes the serial number; 1251 is
		/// the Windows Cyrillic code page.
		/// </summary>
		public static int RU_ENC = 1251;
		/// <summary>
		/// Result of SetTime, read by SetTimeCompleat: -1 failed or not finished, 0 the user
		/// declined the large correction, 1 small correction sent with CMD51, 2 full time set with
		/// CMD1.
		/// </summary>
		private int timeset = -1;
		/// <summary>
		/// Channel or argument of the last SendMin, SendMax, Calibrate or OffsetCalibrate call;
		/// SendMinCompleat and SendMaxCompleat pass it along with their success events.
		/// </summary>
		public int sending = -1;
		/// <summary>
		/// Serial number read back by SetSerNum; it stays null when the command fails, and
		/// SetSerNumCompleat reports that as a Break.
		/// </summary>
		private string snum;

		/// <summary>
		/// Decoded result of GetDiagnosticValues; it stays null until all four reads and From_Array
		/// succeed.
		/// </summary>
		public DiagnosticaL diag;

		/// <summary>
		/// Pair of floats read back from address 40 after SendMin or SendMax. Channel 1 fills them
		/// from the first 8 bytes of the reply; any other channel fills them from the next 8.
		/// </summary>
		public float A, B;

		/// <summary>
		/// Bounds compared against the version value read at 2006 in Validate720; the device is
		/// accepted only when both BConverter.isEquals checks pass.
		/// </summary>
		private const uint curentversion1_720 = 150125;
		private const uint curentversion2_720 = 201025;

		public ProtocolDev()
		{
		}

		/// <summary>
		///    загружает настройки опроса прибора
		/// </summary>
		protected override void setport()
			{
			((MechanismDev)_Device).LoadParams();
			// LoadParams runs first, so the Port copied onto the shared link is the one just
			// loaded. The link must receive it before Open is called.
			App.mb.Port = ((MechanismDev)_Device).Port;
			}

		/// <summary>
		/// Opens the shared link with whatever port it already has; callers close it again in their
		/// finally blocks.
		/// </summary>
		private void Open_()
			{
			App.mb.Open();
			}

		/// <summary>
		/// Decides whether the device answers with an accepted firmware version. Only an in-range
		/// version sets App.DataPoValid true and returns Dev720. A null reply, a short reply, an
		/// exception or an out-of-range value all end with DataPoValid false and noConnect_720. The
		/// link is closed in finally on every path, including the early returns.
		/// </summary>
		protected override ConnectionType Validate720()
			{
			byte[] Ready = null;

			// setport must run before Open_ so the link opens on the device's port.
			setport();

			Open_();
			try
				{
				// Two units are read at 2006. ToUInt32 below needs at least 4 bytes, and a shorter
				// reply throws into the catch.
				Ready = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2006, 2);
				if (Ready == null)
					{
					App.DataPoValid = false;
					return ConnectionType.noConnect_720;
					}

				uint version = System.BitConverter.ToUInt32(Ready, 0);
				if ((BConverter.isEquals(curentversion1_720, version) >= 0) && (BConverter.isEquals(curentversion2_720, version) <= 0))
					{
					App.DataPoValid = true;
					return ConnectionType.Dev720;
					}
				}
			catch
				{
				// The exception is swallowed, and control falls through to the final noConnect_720
				// return after the link is closed.
				App.DataPoValid = false;
				}
			finally
				{
				App.mb.Close();
				}

			App.DataPoValid = false;
			return ConnectionType.noConnect_720;
			}


		/// <summary>
		/// Reports the result of Validate720 through App.DataPoValid: true fires
		/// ConnetionDevComleat, false fires ConnetionDevBreak.
		/// </summary>
		public override void ReadStartCompleat()
			{
			App.ErrorReport("Connection dev ReadStartCompleat", "", Termostat.Common.Interfaces.MsgType.Info);
			if (App.DataPoValid)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.ConnetionDevComleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.ConnetionDevBreak.ToString());
			}

		/// <summary>
		/// Writes the model's settings and two profiles only when they differ from what the device
		/// holds. It builds the full byte image and computes its CRC, then compares that CRC with
		/// the one the device stores at 2000. If they differ, it writes the changed single fields
		/// and then the blocks in a fixed order, stopping with -2 at the first failed block.
		/// Finally it waits and reads the CRC back to confirm.
		/// </summary>
		public void SaveToDev()
		{
			// Reset first, so a result left over from an earlier call is never reported for this
			// one.
			WriteResult = 0;
			Open_();
			try
			{
				// A non-zero value at 148 blocks writing with -3. A null reply makes ToUInt32
				// throw, and the exception leaves the method after the link is closed.
				uint EndAdress = System.BitConverter.ToUInt32(App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 148, 2), 0);
				if (EndAdress != 0)
				{
					WriteResult = -3;
					return;
				}

				// The 94-unit header from address 0 is copied into settingsL.head. The image, and
				// therefore its CRC, then carries the device's own header bytes rather than model
				// values.
				ushort lenHead = 94;
				byte[] head = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 0, lenHead);
				if (App.mb.HasError)
				{
					// A read failure leaves WriteResult at 0, so SaveToDevCompleat fires
					// SaveToDevBreak.
					isreadOK = false;
					return;
				}

				// Six units at 94 are read and decoded by ReadString with length 12 into
				// settingsL.sn, so the device's serial also enters the image unchanged.
				byte[] datasn = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 94, 6);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				SettingsL settingsL = DataConvert.ToL(App.GMModel);
				ProfileL[] profiles = DataConvert.ToL(App.Сontours, App.GMModel.DIs);
				head.CopyTo(settingsL.head, 0);
				settingsL.sn = ArrayConverter.ReadString(ref datasn, 0, 12);
				byte[] datastoreinCash = ArrayConverter.SettingsConvertToByte(settingsL);

				// Each profile gets a 400-byte slot in this 800-byte area: profile 1 at byte 0 and
				// profile 2 at byte 400. A profile image longer than 400 bytes would make CopyTo
				// throw.
				byte[] profilesData = new byte[800];
				byte[] profile1Data = ArrayConverter.ProfilToByte(profiles[0], false);
				byte[] profile2Data = ArrayConverter.ProfilToByte(profiles[1], false);
				profile1Data.CopyTo(profilesData, 0);
				profile2Data.CopyTo(profilesData, 400);

				// The last four bytes stay zero and are left out of the CRC, because GetCRC covers
				// allData.Length - 4 bytes. For a settings image of N bytes, the CRC spans the
				// first N + 800 bytes of an N + 804 byte array.
				byte[] allData = new byte[datastoreinCash.Length + profilesData.Length + 4];
				datastoreinCash.CopyTo(allData, 0);
				profilesData.CopyTo(allData, datastoreinCash.Length);

				byte[] crc = new byte[4];
				App.mb.GetCRC(allData, ref crc, 0, allData.Length - 4);
				App.printconsol(allData);

				// The device's stored CRC is read from 2000 and compared with the computed one by
				// EqualsCRC. A match ends the method with -1 and no write at all.
				byte[] deviceCrc = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2000, 2);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				//настройки в приборе совпадают с записываемыми
				if (App.mb.EqualsCRC(deviceCrc, crc))
				{
					WriteResult = -1;
					return;
				}

				// Addresses map into the image at two bytes per unit, so address 104 starts at
				// byte 104 * 2 = 208 of datastoreinCash. Each profile is split into a 176-byte
				// head and a 160-byte tail, 336 bytes in all. That matches the 88 + 80 units
				// ReadSettings reads back.
				ushort WOffsetProfileAdressP1 = 104;
				ushort headLength = 176;
				ushort tailLength = 160;

				// Block write results are folded in with &=, so once any block fails the flag
				// stays false.
				bool AllowWriteNakopitels = true;

				// Only fields marked HasChanged get these extra single writes. The 4 id bytes come
				// from byte 216 = 108 * 2, the same unit-to-byte mapping as the main block.
				if (App.GMModel.SelectedId.HasChanged)
				{
					//записать id
					byte[] bsid = new byte[4];
					System.Array.Copy(datastoreinCash, 216, bsid, 0, 4);
					WriteMassiveNotReopen(108, bsid);
					Thread.Sleep(500);
				}

				// The first 4 bytes of profile 1 go to 200, where profile 1's head block starts
				// and is written again below; 400 is the matching start for profile 2.
				if (App.GMModel.SelectShema.HasChanged)
				{
					//записать vid контура 1
					byte[] bsid1 = new byte[4];
					System.Array.Copy(profile1Data, 0, bsid1, 0, 4);
					WriteMassiveNotReopen(200, bsid1);
					Thread.Sleep(500);
				}

				if (App.GMModel.SelectShema_2.HasChanged)
				{
					//записать vid контура 2
					byte[] bsid2 = new byte[4];
					System.Array.Copy(profile2Data, 0, bsid2, 0, 4);
					WriteMassiveNotReopen(400, bsid2);
					Thread.Sleep(500);
				}

				// 88 bytes starting at byte 208 cover units 104 to 147 and are written back to
				// address 104.
				byte[] val_P1 = new byte[88];
				System.Array.Copy(datastoreinCash, WOffsetProfileAdressP1 * 2, val_P1, 0, 88);
				Console.WriteLine("startslb 104 88");
				App.printconsol(val_P1);

				AllowWriteNakopitels &= WriteMassiveNotReopen(WOffsetProfileAdressP1, val_P1);

				byte[] profileHead = new byte[headLength];
				byte[] profileTail = new byte[tailLength];
				
				// Array.Copy(source, dest, length) takes the first 176 bytes as the head; the next
				// copy takes bytes 176 to 335 as the tail.
				System.Array.Copy(profile1Data, profileHead, headLength);
				System.Array.Copy(profile1Data, headLength, profileTail, 0, tailLength);

					// Checked before any profile block is written, so a failed settings block
					// leaves both profiles on the device untouched.
					if (!AllowWriteNakopitels)
				{
					WriteResult = -2;
					return;
				}

				Console.WriteLine("startpl 200 176");
				App.printconsol(profileHead);
				// The 176-byte head is 88 units, addresses 200 to 287, so the tail written next
				// starts exactly at 288 and ends at 367.
				AllowWriteNakopitels &= WriteMassiveNotReopen(200, profileHead);

				if (!AllowWriteNakopitels)
				{
					WriteResult = -2;
					return;
				}

				Console.WriteLine("midlpl 288 160");
				App.printconsol(profileTail);
				AllowWriteNakopitels &= WriteMassiveNotReopen(288, profileTail);

				if (!AllowWriteNakopitels)
				{
					WriteResult = -2;
					return;
				}

				// The same head and tail buffers are reused for profile 2. Both are overwritten in
				// full before their writes to 400 and 488 (400 + 88).
				System.Array.Copy(profile2Data, profileHead, headLength);
				System.Array.Copy(profile2Data, headLength, profileTail, 0, tailLength);
				Console.WriteLine("startpl 400 176");
				App.printconsol(profileHead);
				AllowWriteNakopitels &= WriteMassiveNotReopen(400, profileHead);

				if (!AllowWriteNakopitels)
				{
					WriteResult = -2;
					return;
				}

				Console.WriteLine("midlpl 488 160");
				App.printconsol(profileTail);
				AllowWriteNakopitels &= WriteMassiveNotReopen(488, profileTail);

				if (!AllowWriteNakopitels)
				{
					WriteResult = -2;
					return;
				}

				// Address and baud rate, 8 bytes from byte 200 = 100 * 2, are written after every
				// other block. WriteResult becomes 2 here regardless of the later CRC check.
				if ((App.GMModel.Address.HasChanged) ||
				(App.GMModel.BaudRate.HasChanged))
				{
					//записать скорость и адрес
					byte[] bsid23 = new byte[8];
					System.Array.Copy(datastoreinCash, 200, bsid23, 0, 8);
					WriteMassiveNotReopen(100, bsid23);
					WriteResult = 2;
				}

				// After a 5 s pause the CRC at 2000 is read again. A match gives 1, or 2 when
				// address or baud rate changed. A mismatch leaves the earlier value: 0, or 2 from
				// the address block.
				Thread.Sleep(5000);
				byte[] deviceCrcAfter = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2000, 2);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				if (App.mb.EqualsCRC(deviceCrcAfter, crc))
				{
					WriteResult = 1;
					if ((App.GMModel.Address.HasChanged) ||
					(App.GMModel.BaudRate.HasChanged))
						WriteResult = 2;
				}
			}
			finally
			{
				App.mb.Close();
			}
		}

		//Событие при окончании операции записи настроек на прибор
		public void SaveToDevCompleat()
		{
			// Only 1 and 2 count as success; -1 (device already matched), -2, -3 and 0 all fire
			// SaveToDevBreak.
			if (WriteResult > 0)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SaveToDevCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SaveToDevBreak.ToString());
		}

		/// <summary>
		/// Reads the settings and both profiles in six pieces on one open link, then decodes them
		/// into Settings, Profile1 and Profile2. isreadOK becomes true only after all six reads and
		/// both decodings succeed. A read failure returns before any of the three is assigned.
		/// </summary>
		internal override void ReadSettings()
		{
			Open_();
			try
			{
				ushort len1 = 94;//введенные главные настройки
				ushort offsetProfileAdressP1 = 200;//накопитель один iD
				ushort offsetProfileAdressP2 = 288;//остаток Накопителя первого
				int offsetend = 150;
				ushort lenP1 = 288;
				ushort lenP2 = 368;
									
				// Lengths in units: len3 = 150 - 94 = 56, len5 = 288 - 200 = 88, len6 = 368 - 288
				// = 80. The buffers take two bytes per unit: setting is (94 + 56) * 2 = 300 bytes,
				// and each profile is (88 + 80) * 2 = 336 bytes.
				ushort len3 = (ushort)(offsetend - len1);
				ushort len5 = (ushort)(lenP1 - offsetProfileAdressP1);
				ushort len6 = (ushort)(lenP2 - offsetProfileAdressP2);

				byte[] setting = new byte[(len1 + len3) * 2];
				byte[] Profile1Temp = new byte[(len5 + len6) * 2];
				byte[] Profile2Temp = new byte[(len5 + len6) * 2];

				//основные настройки
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 0, len1);
				// Every read is checked through HasError; the first failure sets isreadOK false
				// and returns before anything is decoded.
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				byte[] data1 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, len1, len3);
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				//top key nak 200
				byte[] data2 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetProfileAdressP1, len5);
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				//rest
				byte[] data3 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetProfileAdressP2, len6);
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				//2

				byte[] data4 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 400, len5);        //top key
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				byte[] data5 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 488, len6);      //rest
				if (App.mb.HasError)
					{
					isreadOK = false;
					return;
					}

				//profile struct
				int offset = 0;
				// Head and tail are placed back to back, rebuilding the 336-byte profile that
				// SaveToDev splits before writing.
				data2.CopyTo(Profile1Temp, offset);
				offset += data2.Length;
				data3.CopyTo(Profile1Temp, offset);
				offset = 0;
				data4.CopyTo(Profile2Temp, offset);
				offset += data4.Length;
				data5.CopyTo(Profile2Temp, offset);

				//setting struct
				try
					{
					// A reply longer than its expected size makes CopyTo throw. That, or a failed
					// decoding, ends with isreadOK false.
					data.CopyTo(setting, 0);
					data1.CopyTo(setting, data.Length);
					Settings = ArrayConverter.ByteConvertToSettings(setting);
					}
				catch (Exception)
					{
					isreadOK = false;
					return;
					}

				try
					{
					// If either profile fails to decode here, Settings already holds the new
					// values while isreadOK reports false.
					Profile1 = ArrayConverter.ByteConvertToProfile(Profile1Temp);
					Profile2 = ArrayConverter.ByteConvertToProfile(Profile2Temp);
				}
				catch (Exception)
					{
					isreadOK = false;
					return;
					}

				isreadOK = true;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Текущие показания прибора
		/// </summary>
		internal void GetCurrent()
		{
			// Reads six register ranges into one buffer and decodes it with FromArray into
			// current. current is cleared first, so any failed read leaves null for
			// GetCurrentCompleat.
			App.mb.Open();
			try
			{
				current = null;
				ushort offsetParam1 = 106;
				ushort offsetParam2 = 200;
				ushort offsetParam3 = 400;
				ushort offsetParam4 = 2008;
				ushort offsetParam5 = 2196;
				ushort offsetParam6 = 2336;
				int offsetParamend = 110;
				ushort offsetParam7 = 202;
				ushort offsetParam8 = 402;
				ushort offsetParam9 = 2132;
				ushort offsetParam10 = 2264;
				ushort offsetParam11 = 2340;

				// Lengths in units: 110 - 106 = 4, 202 - 200 = 2, 402 - 400 = 2, 2132 - 2008 =
				// 124, 2264 - 2196 = 68 and 2340 - 2336 = 4, for 204 units in all.
				ushort len1 = (ushort)(offsetParamend - offsetParam1);
				ushort len2 = (ushort)(offsetParam7 - offsetParam2);
				ushort len3 = (ushort)(offsetParam8 - offsetParam3);
				ushort len4 = (ushort)(offsetParam9 - offsetParam4);
				ushort len5 = (ushort)(offsetParam10 - offsetParam5);
				ushort len6 = (ushort)(offsetParam11 - offsetParam6);

				// 204 units * 2 = 408 bytes.
				byte[] temp = new byte[(len1 + len2 + len3 + len4 + len5 + len6) * 2];

				//11 параметров
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam1, len1);
				// A failed read sets isreadOK false and returns with current still null.
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data1 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam2, len2);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data2 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam3, len3);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data3 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam4, len4);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data4 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam5, len5);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data5 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam6, len6);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				// Each block is placed at an offset that grows by the previous reply's actual
				// length, so FromArray sees the six ranges in read order with no gaps.
				int offset = 0;
				data.CopyTo(temp, offset);
				offset += data.Length;
				data1.CopyTo(temp, offset);
				offset += data1.Length;
				data2.CopyTo(temp, offset);
				offset += data2.Length;
				data3.CopyTo(temp, offset);
				offset += data3.Length;
				data4.CopyTo(temp, offset);
				offset += data4.Length;
				data5.CopyTo(temp, offset);
				offset += data5.Length;

				current = ArrayConverter.FromArray(temp);
			}
				finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Событие окончания считывания информации о результатах измерений
		/// </summary>
		internal void GetCurrentCompleat()
			{
			// current is non-null only when GetCurrent got through all six reads and FromArray.
			if (current != null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetCurrentCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetCurrentBreak.ToString());
			}

		/// <summary>
		///     Чтение текущего времени
		/// </summary>
		internal override void GetTime()
			{
			// Reads 22 units at 2008 and decodes them into App.CurrentDtime. The link is closed
			// before decoding. A null reply leaves App.CurrentDtime unchanged, and read exceptions
			// reach the caller after Close.
			Open_();
			byte[] datetime=null;
			try
			{
				datetime = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2008, 22);
				}
				finally
				{
				App.mb.Close();
				}

			if (datetime != null)
			{
				App.CurrentDtime = ArrayConverter.GetCurentDtime(datetime);
			}
		}

		/// <summary>
		/// With a begin date, the request goes out as type 1 with the encoded date and TypeRequest
		/// is ignored; without one, TypeRequest is sent as given. The result is null on a link
		/// error, on a null reply, or when the reply fails the hasFF check. In that last case
		/// HasError is set and ERRNO becomes -4, the value every archive loop treats as the end of
		/// the data.
		/// </summary>
		public byte[] GetArhive(System.Nullable<DateTime> begin, ushort TypeRequest, byte TypeArch)
		{
			byte[] Data;
			if (begin.HasValue)
				Data = GetArhiveNOC(1, TypeArch, 0, ArrayConverter.DateTimetoByteArray(begin.Value, TypeArch));
			else
				Data = GetArhiveNOC(TypeRequest, TypeArch, 0, null);

			// HasError is tested first, so a failed exchange returns null even if some bytes came
			// back.
			if (App.mb.HasError)
				return null;
			if (Data == null)
				return null;

			try
			{
				if (BConverter.hasFF(Data))
				{
					App.mb.HasError = true;
					App.mb.ERRNO = -4;
					return null;
				}
			}
			catch (Exception e)
			{
				// hasFF throwing with either of these two messages is treated like a true result.
				// Any other exception is rethrown as a plain Exception carrying only the message.
				if ((e.Message == "0xFF Исключение") || (e.Message == "0x00 Исключение"))
				{
					App.mb.HasError = true;
					App.mb.ERRNO = -4;
					return null;
				}
				throw new Exception(e.Message);
			}
			return Data;
		}

		/// <summary>
		/// Sends one archive request to the device address; Channel is always 0 when called from
		/// GetArhive.
		/// </summary>
		public byte[] GetArhiveNOC(ushort TypeRequest, byte TypeArch, byte Channel, byte[] DateTime)
		{
			return App.mb.getArhive((byte)((MechanismDev)Device).Address, TypeRequest, TypeArch, Channel, DateTime);
		}

		/// <summary>
		/// The hour readers use archive type 1; the NS readers use 2 and the event readers use 0.
		/// This one sends request 2. A null from GetArhive passes straight through; otherwise
		/// convertarraytoHour decodes the bytes.
		/// </summary>
		public virtual HArchiveL ReadLastHourArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 2, 1);

			if (Data != null)
				return ArrayConverter.convertarraytoHour(Data);
			else
				return null;
			}

		/// <summary>
		/// With dateTime set, GetArhive replaces request 3 with request 1 carrying the date; the
		/// default null sends plain request 3.
		/// </summary>
		public virtual HArchiveL ReadFirstHourArchive(System.Nullable<DateTime> dateTime = default(DateTime?))
			{
			byte[] Data = null;

			Data = GetArhive(dateTime, 3, 1);

			if (Data != null)
				return ArrayConverter.convertarraytoHour(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 7; the archive loops send it once after each null reply, instead of going
		/// on with request 4.
		/// </summary>
		public virtual HArchiveL ReadRepeatHourArchive()
			{
			byte[] Data = null;

			Data = GetArhive(null, 7, 1);

			if (Data != null)
				return ArrayConverter.convertarraytoHour(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 4, which the loops use for every record after the first one.
		/// </summary>
		public virtual HArchiveL ReadNextHourArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 4, 1);

			if (Data != null)
				return ArrayConverter.convertarraytoHour(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 5, which the tail readers use after their opening request 2.
		/// </summary>
		public virtual HArchiveL ReadPrevHourArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 5, 1);

			if (Data != null)
				return ArrayConverter.convertarraytoHour(Data);
			else
				return null;
			}

		/// <summary>
		/// Reads the whole hour archive into HourArhivBuffer. Request 2 is sent first only to take
		/// its timestamp as the progress upper bound dTmax; that record is not stored. Request 3
		/// then gives the first record and request 4 the following ones, each appended with a
		/// 1-based num, until ERRNO -4 or cancellation. Progress events carry dTmin, dTmax and
		/// dTcur as OLE Automation dates, plus the record count.
		/// </summary>
		internal override void GetArhives()
		{
			// An existing list is cleared in place, so anyone holding the old reference sees it
			// emptied.
			if (HourArhivBuffer == null)
				HourArhivBuffer = new List<HArchiveL>();
				else
				HourArhivBuffer.Clear();

			double dTmin = 0;
			double dTmax = 0;
			int countcur = 0;
			double dTcur = 00;

			Open_();
			try
			{
				try
					{
					//запрос последнего пакета записей
					HArchiveL Arhiv = ReadLastHourArchive();
					if ((Arhiv == null) && (App.mb.HasError))
						{
						if (App.mb.ERRNO == -4)
							{
							App.ErrorReportMSG("Чтение архива завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							// ERRNO -4 on the very first request means there are no records. The
							// method returns before the loop with an empty buffer, and
							// GetArhivesCompleat still fires success because ERRNO is -4.
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов завершено считано " + HourArhivBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception();
						}
					dTmax = Arhiv.DateAndTime.ToOADate();
					}

				//опрос архива 
				catch (Exception e)
					{
					// An exception with an empty message is swallowed and the loop still runs. The
					// 0xFF message ends the read as an empty archive, and any other message is
					// rethrown.
					if (!string.IsNullOrEmpty(e.Message))
						{
						if (e.Message == "0xFF Исключение")
							{
							App.ErrorReportMSG("Чтение Архивов завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов завершено считано " + HourArhivBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception(e.Message);
						}
					}
				// binit means the first record is still to be read, binitnext keeps the loop
				// going, and brepeat makes the next pass send request 7 because the last reply was
				// null.
				bool binit = true;
				bool binitnext = true;
				bool brepeat = false;
				do
					{
					if (binit)
						{
						HArchiveL Arhiv = ReadFirstHourArchive();
						if (Arhiv != null)
							{
							dTmin = Arhiv.DateAndTime.ToOADate();
							countcur = HourArhivBuffer.Count;
							dTcur = dTmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));

							// On cancellation the record just read is still stored before the loop
							// stops.
							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count() + 1;
								HourArhivBuffer.Add(Arhiv);
								countcur = HourArhivBuffer.Count;
								binitnext = false;
								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count() + 1;
								HourArhivBuffer.Add(Arhiv);
								countcur = HourArhivBuffer.Count;
								binit = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}

					else
						{
						HArchiveL Arhiv;
						// brepeat is cleared as soon as it has chosen the request, so request 7
						// goes out once for each null reply.
						if (brepeat)
							Arhiv = ReadRepeatHourArchive();
						else
							Arhiv = ReadNextHourArchive();
						if (brepeat)
							brepeat = false;

						if (Arhiv != null)
							{
							// If DateAndTime cannot be converted, the previous progress position
							// is kept.
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DateAndTime.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}

							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count() + 1;
								HourArhivBuffer.Add(Arhiv);
								countcur = HourArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count() + 1;
								HourArhivBuffer.Add(Arhiv);

								countcur = HourArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));
								}

							}
						else
							{
							// ERRNO -4 ends the loop. Any other null reply sets brepeat, so the
							// next pass asks again with request 7 rather than moving on with
							// request 4.
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}
						}
					// Cancellation is checked on every pass, including passes whose reply was
					// null.
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		//Событие при окончании считывания архивов
		internal override void GetArhivesCompleat()
			{
			// Success needs at least one stored record or ERRNO -4, so an archive found empty also
			// counts as complete.
			if ((HourArhivBuffer.Count != 0) || (App.mb.ERRNO == -4))
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesComleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesBreak.ToString());
			}

		//Чтение диапазона архивов
		internal override void GetRange()
			{
			// Fills DT_Rage with the timestamps of the request 3 record and the request 2 record,
			// in that order. DT_Rage is cleared first. It stays null when the archive is empty
			// (ERRNO -4) or when no request 3 record comes back. Other errors on the request 2
			// read throw after the link is closed.
			DT_Rage = null;
			App.mb.Open();
			try
				{

				//запрос последнего пакета записей
				HArchiveL Arhiv = ReadLastHourArchive();
				if ((Arhiv == null) && (App.mb.HasError))
					{
					if (App.mb.ERRNO == -4)
						return;
					else
						throw new Exception();
					}

				HArchiveL Arhivst = ReadFirstHourArchive();
				if (Arhivst != null)
					{
					DT_Rage = new DateTime[2];

					// new DateTime(Ticks) keeps the time value but resets Kind to Unspecified.
					DT_Rage[0] = new DateTime(Arhivst.DateAndTime.Ticks);
					DT_Rage[1] = new DateTime(Arhiv.DateAndTime.Ticks);
					}

				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal override void GetRangeCompleat()
			{
			// DT_Rage is non-null only when GetRange found both ends.
			if (DT_Rage != null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeArhivesCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeBreak.ToString());
			}

		//Чтение диапазона архивов НС
		internal override void GetRangeNS()
			{
			// Same steps as GetRange, for NS records (archive type 2) and their DT field.
			DT_Rage = null;
			App.mb.Open();
			try
				{


				//запрос последнего пакета записей
				NSL Arhiv = ReadLastNSArchive();
				if ((Arhiv == null) && (App.mb.HasError))
					{
					if (App.mb.ERRNO == -4)
						return;
					else
						throw new Exception();
					}

				NSL Arhivst = ReadFirstNSArchive();
				if (Arhivst != null)
					{
					DT_Rage = new DateTime[2];

					DT_Rage[0] = new DateTime(Arhivst.DT.Ticks);
					DT_Rage[1] = new DateTime(Arhiv.DT.Ticks);
					}
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal override void GetRangeNSCompleat()
			{
			if (DT_Rage != null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeNSArhivesCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeNSBreak.ToString());
			}

		//Чтение диапазона журнала событий
		internal override void GetRangeEvents()
			{
			// Same steps as GetRange, for the event journal (archive type 0).
			DT_Rage = null;
			App.mb.Open();
			try
				{
				//запрос последнего пакета записей
				AdmEventsRecordL Arhiv = ReadLastEventsArchive();
				if ((Arhiv == null) && (App.mb.HasError))
					{
					if (App.mb.ERRNO == -4)
						return;
					else
						throw new Exception();
					}

				AdmEventsRecordL Arhivst = ReadFirstEventsArchive();
				if (Arhivst != null)
					{
					DT_Rage = new DateTime[2];

					DT_Rage[0] = new DateTime(Arhivst.DT.Ticks);
					DT_Rage[1] = new DateTime(Arhiv.DT.Ticks);
					}

				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal override void GetRangeEventsCompleat()
			{
			if (DT_Rage != null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeEventsArhivesCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetRangeEventsBreak.ToString());
			}

		/// <summary>
		/// GetArhivesTail stores records in request 2 then request 5 order, and the list is
		/// reversed in place before the success event. num values are not reassigned, so after
		/// reversal they run downward, for example 3, 2, 1.
		/// </summary>
		internal override void GetTailArhivesCompleat()
			{
			if ((HourArhivBuffer.Count != 0) || (App.mb.ERRNO == -4))
				{
				HourArhivBuffer.Reverse();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesComleat.ToString());

				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetArhivesBreak.ToString());
			}

		/// <summary>
		/// Reads up to argument hour records, starting with request 2 and continuing with request
		/// 5; progress uses a count scale from 1 to argument rather than timestamps. The loop stops
		/// when count equals argument, on ERRNO -4, or on cancellation. Because the test is !=, an
		/// argument of 0 or less never matches, and reading goes on until -4 or cancellation.
		/// Example: argument 3 gives request 2 (count 1), then two request 5 replies (counts 2 and
		/// 3), and the loop ends.
		/// </summary>
		internal override void GetArhivesTail(int argument)
			{
			if (HourArhivBuffer == null)
				HourArhivBuffer = new List<HArchiveL>();
				else
				HourArhivBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 0;

			Open_();
			try
			{
			bool binitprev = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{

					if (binitprev)
						{
						HArchiveL Arhiv = ReadLastHourArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = HourArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count() + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);

								count = HourArhivBuffer.Count();
								binitprev = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						// There is no request 7 here: a null reply without ERRNO -4 just leads to
						// another request 5 on the next pass.
						HArchiveL Arhiv = ReadPrevHourArchive();
						if (Arhiv != null)
							{
							try
								{
								// dTcur counts the records read after the first, matching the
								// count-based Tmin and Tmax scale.
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);

								count = HourArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Same count limit, progress scale and stop rules as GetArhivesTail, but it starts with
		/// request 3 and continues with request 4.
		/// </summary>
		internal override void GetArhivesTop(int argument)
			{
			if (HourArhivBuffer == null)
				HourArhivBuffer = new List<HArchiveL>();
				else
				HourArhivBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 00;


			Open_();
			try
			{

			bool binit = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{
					if (binit)
						{
						HArchiveL Arhiv = ReadFirstHourArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = HourArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);

								count = HourArhivBuffer.Count;
								binit = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						HArchiveL Arhiv = ReadNextHourArchive();
						if (Arhiv != null)
							{
							try
								{
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);

								count = HourArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Reads hour records from arhparam.StartHour onward: request 1 with the start date, then
		/// request 4, with request 7 after a null reply. Only records whose DateAndTime lies
		/// between StartHour and StopHour, both ends included, are stored and numbered; records
		/// outside the range are read and skipped. Passing StopHour does not end the loop; it runs
		/// until ERRNO -4 or cancellation.
		/// </summary>
		internal override void GetArhivesWithBorder(Arhparam arhparam)
			{
			if (HourArhivBuffer == null)
				HourArhivBuffer = new List<HArchiveL>();
				else
				HourArhivBuffer.Clear();

			double Tmax = arhparam.StopHour.ToOADate();
			double Tmin = arhparam.StartHour.ToOADate();

			int count = 0;
			double dTcur = Tmin;

			Open_();
			try
			{

			bool binit = true;
			bool binitnext = true;
			bool brepeat = false;
				//остальные записи архива
				do
					{
					if (binit)
						{
						HArchiveL Arhiv = ReadFirstHourArchive(arhparam.StartHour);

						if (Arhiv != null)
							{
							// Tmin moves to the time of the record actually returned, which may
							// differ from StartHour, so progress starts from there.
							Tmin = Arhiv.DateAndTime.ToOADate();

							count = HourArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							// Example: with StartHour 10:00 and StopHour 12:00, records at 10:00,
							// 11:00 and 12:00 are stored and a 12:30 record is skipped.
							if ((Arhiv.DateAndTime >= arhparam.StartHour) && (Arhiv.DateAndTime <= arhparam.StopHour))
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							else
								binit = false;
							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						HArchiveL Arhiv;
						if (brepeat)
							Arhiv = ReadRepeatHourArchive();
						else
							Arhiv = ReadNextHourArchive();
						if (brepeat)
							brepeat = false;

						if (Arhiv != null)
							{
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DateAndTime.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}
							if ((Arhiv.DateAndTime >= arhparam.StartHour) && (Arhiv.DateAndTime <= arhparam.StopHour))
								{
								Arhiv.num = HourArhivBuffer.Count + 1;
								HourArhivBuffer.Add(Arhiv);
								count = HourArhivBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							}
						else
							{
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}

						}
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		//чтения архив НС

		//REQUEST_LAST 2
		//REQUEST_FIRST 3
		//REQUEST_NEXT 4
		//REQUEST_PREV 5

		public virtual NSL ReadLastNSArchive()
			{
			// The NS readers mirror the hour readers with archive type 2 and convertarraytoNS;
			// this one sends request 2.
			byte[] Data = null;
			Data = GetArhive(null, 2, 2);

			if (Data != null)
				return ArrayConverter.convertarraytoNS(Data);
			else
				return null;
			}

		/// <summary>
		/// With dateTime set, request 1 with the date replaces request 3.
		/// </summary>
		public virtual NSL ReadFirstNSArchive(System.Nullable<DateTime> dateTime = default(DateTime?))
			{
			byte[] Data = null;

			Data = GetArhive(dateTime, 3, 2);

			if (Data != null)
				return ArrayConverter.convertarraytoNS(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 7 for the NS archive, used once after each null reply.
		/// </summary>
		public virtual NSL ReadRepeatNSArchive()
			{
			byte[] Data = null;

			Data = GetArhive(null, 7, 2);

			if (Data != null)
				return ArrayConverter.convertarraytoNS(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 4 for the NS archive.
		/// </summary>
		public virtual NSL ReadNextNSArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 4, 2);

			if (Data != null)
				return ArrayConverter.convertarraytoNS(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 5 for the NS archive, used by GetNSArhivesTail.
		/// </summary>
		public virtual NSL ReadPrevNSArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 5, 2);

			if (Data != null)
				return ArrayConverter.convertarraytoNS(Data);
			else
				return null;
			}

		/// <summary>
		/// Reads the whole NS archive into NSArhivBuffer, following the same steps as GetArhives.
		/// Request 2 serves only as the progress upper bound, then request 3 and request 4 follow,
		/// with request 7 after null replies, until ERRNO -4 or cancellation.
		/// </summary>
		internal override void GetNSArhives()
			{
			if (NSArhivBuffer == null)
				NSArhivBuffer = new List<NSL>();
				else
				NSArhivBuffer.Clear();

			double dTmin = 0;
			double dTmax = 0;
			int countcur = 0;
			double dTcur = 0;

			App.mb.Open();
			try
			{
				try
					{
					//запрос последнего пакета записей
					NSL Arhiv = ReadLastNSArchive();
					if ((Arhiv == null) && (App.mb.HasError))
						{
						if (App.mb.ERRNO == -4)
							{
							App.ErrorReportMSG("Чтение архива НС завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов НС завершено считано " + NSArhivBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception();
						}
					dTmax = Arhiv.DT.ToOADate();
					}

				//опрос архива 
				catch (Exception e)
					{
					if (!string.IsNullOrEmpty(e.Message))
						{
						if (e.Message == "0xFF Исключение")
							{
							App.ErrorReportMSG("Чтение Архивов НС завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов НС завершено считано " + NSArhivBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception(e.Message);
						}
					}

				//остальные записи архива
				bool binit = true;
				bool binitnext = true;
				bool brepeat = false;
				do
					{
					if (binit)
						{
						NSL Arhiv = ReadFirstNSArchive();
						if (Arhiv != null)
							{
							dTmin = Arhiv.DT.ToOADate();
							countcur = NSArhivBuffer.Count;
							dTcur = dTmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								countcur = NSArhivBuffer.Count;
								binitnext = false;
								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								countcur = NSArhivBuffer.Count;
								binit = false;
								}
							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив НС пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}

					else
						{
						NSL Arhiv;
						if (brepeat)
							Arhiv = ReadRepeatNSArchive();
						else
							Arhiv = ReadNextNSArchive();
						if (brepeat)
							brepeat = false;
						if (Arhiv != null)
							{
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DT.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}

							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								countcur = NSArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);

								countcur = NSArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));
								}

							}
						else
							{
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}
						}
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		//Событие при окончании считывания архивов
		internal override void GetNSArhivesCompleat()
			{
			// Same rule as GetArhivesCompleat: at least one NS record, or ERRNO -4.
			if ((NSArhivBuffer.Count != 0) || (App.mb.ERRNO == -4))
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesComleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesBreak.ToString());
			}

		/// <summary>
		/// Reverses the NS records in place before success, as GetTailArhivesCompleat does; num
		/// values keep their reading order.
		/// </summary>
		internal override void GetTailNSArhivesCompleat()
			{
			if ((NSArhivBuffer.Count != 0) || (App.mb.ERRNO == -4))
				{
				NSArhivBuffer.Reverse();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesComleat.ToString());

				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetNSArhivesBreak.ToString());
			}

		/// <summary>
		/// NS counterpart of GetArhivesTail: request 2, then request 5, until argument records,
		/// ERRNO -4 or cancellation.
		/// </summary>
		internal override void GetNSArhivesTail(int argument)
			{
			if (NSArhivBuffer == null)
				NSArhivBuffer = new List<NSL>();
				else
				NSArhivBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 0;

			App.mb.Open();
			try
			{
			bool binitlast = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{

					if (binitlast)
						{
						NSL Arhiv = ReadLastNSArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = NSArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);

								count = NSArhivBuffer.Count();
								binitlast = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						NSL Arhiv = ReadPrevNSArchive();
						if (Arhiv != null)
							{
							try
								{
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);

								count = NSArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// NS counterpart of GetArhivesTop: request 3, then request 4, with the same count limit.
		/// </summary>
		internal override void GetNSArhivesTop(int argument)
			{
			if (NSArhivBuffer == null)
				NSArhivBuffer = new List<NSL>();
				else
				NSArhivBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 00;

			App.mb.Open();
			try
			{

			bool binit = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{
					if (binit)
						{
						NSL Arhiv = ReadFirstNSArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = NSArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);

								count = NSArhivBuffer.Count;
								binit = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						NSL Arhiv = ReadNextNSArchive();
						if (Arhiv != null)
							{
							try
								{
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);

								count = NSArhivBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// NS counterpart of GetArhivesWithBorder. It filters on DT between StartHour and StopHour
		/// inclusive and reads on to ERRNO -4 or cancellation.
		/// </summary>
		internal override void GetNSArhivesWithBorder(Arhparam arhparam)
			{
			if (NSArhivBuffer == null)
				NSArhivBuffer = new List<NSL>();
				else
				NSArhivBuffer.Clear();

			double Tmax = arhparam.StopHour.ToOADate();
			double Tmin = arhparam.StartHour.ToOADate();

			int count = 0;
			double dTcur = Tmin;

			App.mb.Open();
			try
			{

			bool binit = true;
			bool binitnext = true;
			bool brepeat = false;
				//остальные записи архива
				do
					{
					if (binit)
						{
						NSL Arhiv = ReadFirstNSArchive(arhparam.StartHour);

						if (Arhiv != null)
							{
							Tmin = Arhiv.DT.ToOADate();

							count = NSArhivBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if ((Arhiv.DT >= arhparam.StartHour) && (Arhiv.DT <= arhparam.StopHour))
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							else
								binit = false;
							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						NSL Arhiv;
						if (brepeat)
							Arhiv = ReadRepeatNSArchive();
						else
							Arhiv = ReadNextNSArchive();
						if (brepeat)
							brepeat = false;

						if (Arhiv != null)
							{
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DT.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}
							if ((Arhiv.DT >= arhparam.StartHour) && (Arhiv.DT <= arhparam.StopHour))
								{
								Arhiv.num = NSArhivBuffer.Count + 1;
								NSArhivBuffer.Add(Arhiv);
								count = NSArhivBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							}
						else
							{
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}

						}
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// The event readers use archive type 0 and convertarraytoEventsRecord; this one sends
		/// request 2.
		/// </summary>
		public virtual AdmEventsRecordL ReadLastEventsArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 2, 0);

			if (Data != null)
				return ArrayConverter.convertarraytoEventsRecord(Data);
			else
				return null;
			}

		/// <summary>
		/// With dateTime set, request 1 with the date replaces request 3.
		/// </summary>
		public virtual AdmEventsRecordL ReadFirstEventsArchive(System.Nullable<DateTime> dateTime = default(DateTime?))
			{
			byte[] Data = null;

			Data = GetArhive(dateTime, 3, 0);

			if (Data != null)
				return ArrayConverter.convertarraytoEventsRecord(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 7 for the event journal, used once after each null reply.
		/// </summary>
		public virtual AdmEventsRecordL ReadRepeatEventsArchive()
			{
			byte[] Data = null;

			Data = GetArhive(null, 7, 0);

			if (Data != null)
				return ArrayConverter.convertarraytoEventsRecord(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 4 for the event journal.
		/// </summary>
		public virtual AdmEventsRecordL ReadNextEventsArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 4, 0);

			if (Data != null)
				return ArrayConverter.convertarraytoEventsRecord(Data);
			else
				return null;
			}

		/// <summary>
		/// Sends request 5 for the event journal, used by GetEventsArhivesTail.
		/// </summary>
		public virtual AdmEventsRecordL ReadPrevEventsArchive()
			{
			byte[] Data = null;
			Data = GetArhive(null, 5, 0);

			if (Data != null)
				return ArrayConverter.convertarraytoEventsRecord(Data);
			else
				return null;
			}

		/// <summary>
		/// Reads the whole event journal into EventsRecordBuffer with the same steps as GetArhives:
		/// request 2 only for dTmax, then request 3, then request 4 with request 7 after null
		/// replies.
		/// </summary>
		internal override void GetEventsArhives()
			{
			if (EventsRecordBuffer == null)
				EventsRecordBuffer = new List<AdmEventsRecordL>();
				else
				EventsRecordBuffer.Clear();

			double dTmin = 0;
			double dTmax = 0;
			int countcur = 0;
			double dTcur = 0;

			App.mb.Open();
			try
			{
				try
					{
					//запрос последнего пакета записей
					AdmEventsRecordL Arhiv = ReadLastEventsArchive();
					if ((Arhiv == null) && (App.mb.HasError))
						{
						if (App.mb.ERRNO == -4)
							{
							App.ErrorReportMSG("Чтение журанала завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов НС завершено считано " + EventsRecordBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception();
						}
					dTmax = Arhiv.DT.ToOADate();
					}

				//опрос архива 
				catch (Exception e)
					{
					if (!string.IsNullOrEmpty(e.Message))
						{
						if (e.Message == "0xFF Исключение")
							{
							App.ErrorReportMSG("Чтение журанала завершено \nЗаписей нет.", "", Termostat.Common.Interfaces.MsgType.Info);
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new ElementEventArgs("Чтение Архивов НС завершено считано " + EventsRecordBuffer.Count().ToString() + " записей...."));
							return;
							}
						else
							throw new Exception(e.Message);
						}
					}
				bool binit = true;
				bool binitnext = true;
				bool brepeat = false;
				do
					{
					if (binit)
						{
						AdmEventsRecordL Arhiv = ReadFirstEventsArchive();
						if (Arhiv != null)
							{
							dTmin = Arhiv.DT.ToOADate();
							countcur = EventsRecordBuffer.Count;
							dTcur = dTmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
								countcur = EventsRecordBuffer.Count;
								binitnext = false;
								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
								countcur = EventsRecordBuffer.Count;
								binit = false;
								}
							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Журанал пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}

					else
						{
						AdmEventsRecordL Arhiv;
						if (brepeat)
							Arhiv = ReadRepeatEventsArchive();
						else
							Arhiv = ReadNextEventsArchive();
						if (brepeat)
							brepeat = false;
						if (Arhiv != null)
							{
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DT.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
								countcur = EventsRecordBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);

								countcur = EventsRecordBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(dTmin, dTmax, countcur, dTcur, true)));
								}

							}
						else
							{
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}
						}
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Reverses the event records in place before success; num values stay in reading order.
		/// </summary>
		internal override void GetTailEventsArhivesCompleat()
			{
			if ((EventsRecordBuffer.Count != 0) || (App.mb.ERRNO == -4))
				{
				EventsRecordBuffer.Reverse();
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhivesComleat.ToString());

				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetEventsArhivesBreak.ToString());
			}

		/// <summary>
		/// Event counterpart of GetArhivesTail: request 2, then request 5, until argument records,
		/// ERRNO -4 or cancellation.
		/// </summary>
		internal override void GetEventsArhivesTail(int argument)
			{
			if (EventsRecordBuffer == null)
				EventsRecordBuffer = new List<AdmEventsRecordL>();
				else
				EventsRecordBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 0;

			App.mb.Open();
			try
			{
			bool binitprev = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{

					if (binitprev)
						{
						AdmEventsRecordL Arhiv = ReadLastEventsArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = EventsRecordBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);

								count = EventsRecordBuffer.Count();
								binitprev = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						AdmEventsRecordL Arhiv = ReadPrevEventsArchive();
						if (Arhiv != null)
							{
							try
								{
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);

								count = EventsRecordBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Event counterpart of GetArhivesTop: request 3, then request 4, with the same count
		/// limit.
		/// </summary>
		internal override void GetEventsArhivesTop(int argument)
			{
			if (EventsRecordBuffer == null)
				EventsRecordBuffer = new List<AdmEventsRecordL>();
				else
				EventsRecordBuffer.Clear();

			double Tmax = (double)argument;
			double Tmin = 0;

			int count = 0;
			double dTcur = 00;


			App.mb.Open();
			try
			{

			bool binit = true;
			bool binitnext = true;

				//остальные записи архива
				do
					{
					if (binit)
						{
						AdmEventsRecordL Arhiv = ReadFirstEventsArchive();
						if (Arhiv != null)
							{
							Tmin = 1;
							count = EventsRecordBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
                                count = EventsRecordBuffer.Count;
								binit = false;
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Журнал пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						AdmEventsRecordL Arhiv = ReadNextEventsArchive();
						if (Arhiv != null)
							{
							try
								{
								dTcur += 1;
								}
							catch{}

							if (App.Cancellation)
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								binitnext = false;

								}
							else
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
                                EventsRecordBuffer.Add(Arhiv);

                                count = EventsRecordBuffer.Count;
								App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));
								}

							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							binitnext = false;
						}
					if (App.Cancellation)
						binitnext = false;

					}
				while ((count != argument) && (binitnext != false));

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Event counterpart of GetArhivesWithBorder, storing only records whose DT lies in the
		/// inclusive range.
		/// </summary>
		internal override void GetEventsArhivesWithBorder(Arhparam arhparam)
			{
			if (EventsRecordBuffer == null)
				EventsRecordBuffer = new List<AdmEventsRecordL>();
				else
				EventsRecordBuffer.Clear();

			double Tmax = arhparam.StopHour.ToOADate();
			double Tmin = arhparam.StartHour.ToOADate();

			int count = 0;
			double dTcur = Tmin;

			App.mb.Open();
			try
			{

			bool binit = true;
			bool binitnext = true;
			bool brepeat = false;
				//остальные записи архива
				do
					{
					if (binit)
						{
						AdmEventsRecordL Arhiv = ReadFirstEventsArchive(arhparam.StartHour);

						if (Arhiv != null)
							{
							Tmin = Arhiv.DT.ToOADate();

							count = EventsRecordBuffer.Count;
							dTcur = Tmin;
							App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OnStatusBarArchProgress.ToString(), new ElementEventArgs(new ArchProgressParam(Tmin, Tmax, count, dTcur, true)));

							if ((Arhiv.DT >= arhparam.StartHour) && (Arhiv.DT <= arhparam.StopHour))
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							else
								binit = false;
							}
						else if ((App.mb.HasError) && (App.mb.ERRNO == -4))
							{
							App.ErrorReportMSG("Архив пуст", "Работа с архивами", Termostat.Common.Interfaces.MsgType.Info);
							binitnext = false;
							}
						}
					else
						{
						AdmEventsRecordL Arhiv;
						if (brepeat)
							Arhiv = ReadRepeatEventsArchive();
						else
							Arhiv = ReadNextEventsArchive();
						if (brepeat)
							brepeat = false;

						if (Arhiv != null)
							{
							double curtemp = dTcur;
							try
								{
								dTcur = Arhiv.DT.ToOADate();
								}
							catch
								{
								dTcur = curtemp;
								}
							if ((Arhiv.DT >= arhparam.StartHour) && (Arhiv.DT <= arhparam.StopHour))
								{
								Arhiv.num = EventsRecordBuffer.Count + 1;
								EventsRecordBuffer.Add(Arhiv);
								count = EventsRecordBuffer.Count;
								}
							if (App.Cancellation)
								binitnext = false;
							}
						else
							{
							if ((App.mb.HasError) && (App.mb.ERRNO == -4))
								binitnext = false;
							if (binitnext == true)
								brepeat = true;

							}

						}
					if (App.Cancellation)
						binitnext = false;

					} while (binitnext != false);

				needRecreateHourbuffer = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Builds the 12-byte command block written at 3000: bytes 0-3 hold cmd as a UInt32, bytes
		/// 4-7 the parameter, and bytes 8-11 stay zero. The short is cast to UInt32 unchecked, so a
		/// negative value is sign-extended: -5 becomes 0xFFFFFFFB, bytes FB FF FF FF on a
		/// little-endian machine. The caller must already have the link open.
		/// </summary>
		public bool CMD_(byte cmd, short param = 0x0000)
			{
			byte[] buf = new byte[12];
			byte[] buffer = System.BitConverter.GetBytes((UInt32)cmd); 
			for (int i = 0; i < buffer.Count(); i++)
			{
				buf[i] = buffer[i];
			}

			System.Array.Copy(BitConverter.GetBytes((UInt32)param), 0, buf, 4, 4);
			return WriteMassiveNotReopen(3000, buf);
			}

		/// <summary>
		/// Like CMD_, but the parameter is a full 32-bit unsigned value.
		/// </summary>
		public bool CMD_U(byte cmd, UInt32 param = 0x0000)
			{
			byte[] buf = new byte[12];
			byte[] buffer = System.BitConverter.GetBytes((UInt32)cmd); 
			for (int i = 0; i < buffer.Count(); i++)
			{
				buf[i] = buffer[i];
			}

			System.Array.Copy(BitConverter.GetBytes(param), 0, buf, 4, 4);
			return WriteMassiveNotReopen(3000, buf);
			}

		/// <summary>
		/// Puts the channel value in bytes 4-7, sign-extended as in CMD_, and the float in bytes
		/// 8-11.
		/// </summary>
		public bool CMD_(byte cmd, short param1, float param2)
		{
			byte[] buf = new byte[12];
			byte[] buffer = System.BitConverter.GetBytes((UInt32)cmd); 
			for (int i = 0; i < buffer.Count(); i++)
			{
				buf[i] = buffer[i];
			}
			System.Array.Copy(BitConverter.GetBytes((UInt32)param1), 0, buf, 4, 4);
			System.Array.Copy(BitConverter.GetBytes(param2), 0, buf, 8, 4);
			return WriteMassiveNotReopen(3000, buf);
		}

		/// <summary>
		/// Command 1 carrying a date and time. The year takes 2 bytes at 4-5; month, day, hour and
		/// minute take one byte each at 6-9; seconds take 2 bytes at 10-11. Each field keeps its
		/// low bytes from BitConverter, so 59 seconds gives bytes 59 and 0.
		/// </summary>
		public bool CMD1(DateTime param)
			{
			byte[] buf = new byte[12];
			byte[] buffer = System.BitConverter.GetBytes((UInt32)1); 
			for (int i = 0; i < buffer.Count(); i++)
			{
				buf[i] = buffer[i];
			}

			byte[] tempbuf = System.BitConverter.GetBytes((UInt16)param.Year);
			buf[4] = tempbuf[0];
			buf[5] = tempbuf[1];

			tempbuf = System.BitConverter.GetBytes((Int16)(byte)param.Month);
			buf[6] = tempbuf[0];

			tempbuf = System.BitConverter.GetBytes((Int16)(byte)param.Day);
			buf[7] = tempbuf[0];

			tempbuf = System.BitConverter.GetBytes((Int16)(byte)param.Hour);
			buf[8] = tempbuf[0];

			tempbuf = System.BitConverter.GetBytes((Int16)(byte)param.Minute);
			buf[9] = tempbuf[0];

			tempbuf = System.BitConverter.GetBytes((UInt16)param.Second);
			buf[10] = tempbuf[0];
			buf[11] = tempbuf[1];

			return WriteMassiveNotReopen(3000, buf);
			}

		public bool CMD2()
			{
			// Command 2 with a zero parameter; CMD_Delete sends it when its argument is 0.
			return CMD_(2, 0x0000);
			}

		public bool CMD20()
			{
			// Command 20 with a zero parameter; CMD_Delete sends it for any non-zero argument.
			return CMD_(20, 0x0000);
			}

		/// <summary>
		/// Command 22 with the text encoded in code page 1251 from byte 4 onward. Only 8 bytes fit,
		/// and a longer encoding indexes past the 12-byte block and throws
		/// IndexOutOfRangeException.
		/// </summary>
		public bool CMD22(string param)
			{
			byte[] buf = new byte[12];
			byte[] buffer = System.BitConverter.GetBytes((UInt32)22); 
			for (int i = 0; i < buffer.Count(); i++)
			{
				buf[i] = buffer[i];
			}

			byte[] temp = System.Text.Encoding.GetEncoding(RU_ENC).GetBytes(param);
			for (int i = 0; i < temp.Count(); i++)
			{
				buf[i + buffer.Count()] = temp[i];
			}

			return WriteMassiveNotReopen(3000, buf);
			}

		/// <summary>
		/// Command 51 with a signed 16-bit value, sign-extended by CMD_; GetSynchTime and SetTime
		/// pass the clock difference in seconds.
		/// </summary>
		public bool CMD51(short param)
			{
			return CMD_(51, param);
			}
		
		/// <summary>
		///     Передача команды прибору
		/// </summary>
		internal void CMD(int argument)
			{
			// commandsend starts true and then takes the write result; an exception sets it false.
			// The argument is cut to a byte, so 300 is sent as 44.
			App.mb.Open();
			commandsend = true;
			try
				{
				commandsend = CMD_((byte)argument, 0);
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Событие окончания передачи команды
		/// </summary>
		internal void CMDCompleat()
			{
			if (commandsend)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.CMDCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.CMDBreak.ToString());
			}

		/// <summary>
		///     Команда очистки архивов
		/// </summary>
		internal override void CMD_Delete(int argument)
			{
			// An argument of 0 sends command 2; any other value sends command 20.
			App.mb.Open();
			commandsend = true;
			try
				{
				if (argument == 0)
					{
					commandsend = CMD2();

					}
				else
					{
					commandsend = CMD20();
					}
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Режим работы контроллера
		/// </summary>
		public override void GetWorkMode()
			{
			// Reads two units at 2076 and sets WorkMode to 1 when BConverter.GetBit reports bit
			// 16, otherwise 0. A read error is thrown into the catch, which sets commandsend false
			// and leaves WorkMode unchanged.
			App.mb.Open();
			commandsend = true;
			try
				{
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2076, 2);
				if (App.mb.HasError)
					throw new Exception("ошибка чтения данных");
				uint registerValue = System.BitConverter.ToUInt32(data, 0);
				bool value = BConverter.GetBit(registerValue, 16);

				WorkMode = value == true ? 1 : (uint)0x0;
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		/// Converts the bytes to ushort values with BytesToUshortU and writes them from start
		/// onward. NeedTransposition chooses WriteBytes (the default) or WritenoConvBytes. It
		/// neither opens nor closes the link, so callers must hold it open, and it returns false as
		/// soon as the write call reports failure.
		/// </summary>
		public bool WriteMassiveNotReopen(ushort start, byte[] value, bool NeedTransposition = true)
		{
			ushort[] temp = null;
			if (NeedTransposition)
			{
				temp = App.mb.BytesToUshortU(value, 0, value.Count());
				if (!App.mb.WriteBytes((byte)((MechanismDev)Device).Address, start, (ushort)temp.Count(), temp))
				{
					return false;
				}
			}
			else
			{
				temp = App.mb.BytesToUshortU(value, 0, value.Count());
				if (!App.mb.WritenoConvBytes((byte)((MechanismDev)Device).Address, start, (ushort)temp.Count(), temp))
				{
					return false;
				}
			}
			return true;
		}
		//флаг на опрос
		internal override void Getflag()
			{
			// Flag is set false before the read, so any failure leaves it false. A null or short
			// reply makes ToUInt32 throw into the catch, which sets commandsend false. On success
			// Flag takes bit 10 of the two units at 2364.
			App.mb.Open();
			commandsend = true;
			Flag = false;
			try
				{
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2364, 2);
				uint registerValue = System.BitConverter.ToUInt32(data, 0);
				Flag = BConverter.GetBit(registerValue, 10);
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		//Событие чтения флага на опрос
		internal override void GetflagCompleat()
			{
			// commandsend is false only when Getflag's read threw.
			if (commandsend)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetflagComleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetflagBreak.ToString());
			}

		/// <summary>
		///     Команда синхронизации времени
		/// </summary>
		internal override void GetSynchTime()
			{
			// Reads the device clock and compares it with the PC clock. Only when they differ by
			// at most 15 minutes and the device minute is 16 to 45 inclusive does it send CMD51
			// with the difference in seconds and read the clock again. Otherwise it only shows a
			// warning. Read exceptions reach the caller after Close.
			Open_();
		try
		{
			byte[] datetime = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2008, 22);
			App.CurrentDtime = ArrayConverter.GetCurentDtime(datetime);
			
			DateTime tempPCDt = new DateTime();
			tempPCDt = DateTime.Now;

			// Absolute difference, whichever clock is ahead.
			TimeSpan clockShift = tempPCDt < App.CurrentDtime ? App.CurrentDtime - tempPCDt : tempPCDt - App.CurrentDtime;
			TimeSpan maxShift = new TimeSpan(0, 0, 15, 0, 0);
			bool canCorrect = true;
			if (clockShift > maxShift) canCorrect = false;

			//делается коррекция если от 16 по 45
			if ((App.CurrentDtime.Minute >= 16) && (App.CurrentDtime.Minute <= 45) && canCorrect)
			{
				TimeSpan spandiff = tempPCDt - App.CurrentDtime;
				// PC time minus device time, so a positive value means the device is behind. A
				// device at minute 20 with the PC 150 s ahead gives diff 150. The 15-minute limit
				// keeps the value within ±900, which fits in a short.
				short diff = (short)spandiff.TotalSeconds;

				bool sendcmd = CMD51(diff);

				if (sendcmd)
				{
					datetime = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2008, 22);
					App.CurrentDtime = ArrayConverter.GetCurentDtime(datetime);

					App.ErrorReportMSG("Команда коррекции времени отправлена на прибор.", "Синхронизация времени", Termostat.Common.Interfaces.MsgType.Info);
				}
			}
			else
				App.ErrorReportMSG("При уходе часов реального времени допускается коррекция на величину не более ±15 мин, в интервале от чч:16 до чч:45 текущего", "", Termostat.Common.Interfaces.MsgType.Warning);
			}
		finally
			{
			App.mb.Close();
			}
		}

		/// <summary>
		/// Sets the device clock to the DateTime built from argument as ticks. A difference of up
		/// to 15 minutes, while the device minute is 16 to 45, is sent as a CMD51 correction,
		/// giving timeset 1 once the command succeeds and GetTime has refreshed App.CurrentDtime.
		/// Otherwise the user is asked through ErrorReportMSG with a Question. Declining gives
		/// timeset 0; confirming sends the full time with CMD1 and gives 2. A failed send leaves
		/// -1.
		/// </summary>
		internal void SetTime(long argument)
			{
			Open_();
			timeset = -1;
			try
				{
				byte[] datetime = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2008, 22);
			if (App.mb.HasError)
				{
                // There is no catch here, so the exception reaches the caller after Close with
                // timeset still -1.
                throw new Exception();
				}


			DateTime devDt = ArrayConverter.GetCurentDtime(datetime);
			DateTime ldt = new DateTime(argument);
			TimeSpan clockShift = ldt < devDt ? devDt - ldt : ldt - devDt;
			TimeSpan maxShift = new TimeSpan(0, 0, 15, 0, 0);
			bool canCorrect = true;
			if (clockShift > maxShift) canCorrect = false;

			bool CMD51res = false;
			//Если от 16 по 45
			if ((devDt.Minute >= 16) && (devDt.Minute <= 45) && canCorrect)
				{
				CMD51res = true;
				}
			else if (!App.ErrorReportMSG("Коррекция времени на величину более ±15 мин, в интервале от чч: 16 до чч: 45 текущего\nпотребует удаления архивов и очистки счетчиков\n продолжить", "", Termostat.Common.Interfaces.MsgType.Question))
				{
				timeset = 0;
				return;
				}

			TimeSpan spandiff = ldt - devDt;
			// Computed on both branches but used only by CMD51, where the 15-minute limit keeps it
			// within ±900.
			short diff = (short)spandiff.TotalSeconds;

			if (CMD51res)
				{
				var sendcmd = CMD51(diff);
				if (sendcmd)
					{
					// GetTime opens and closes the link itself, so the link is already closed when
					// the outer finally calls Close.
					GetTime();
					timeset = 1;	
					}
				} 
			else if (CMD1(ldt))
				{
				// Waits 1 s after the full set before recording success.
				System.Threading.Thread.Sleep(1000);
				timeset = 2;
				}
			}
		finally
			{
			App.mb.Close();
			}
		}

		internal void SetTimeCompleat()
			{
			// 0 (user declined) still fires SetTimeCompleat, without a message; only -1 fires
			// SetTimeBreak.
			switch (timeset)
				{
				case 0:
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetTimeCompleat.ToString());
				break;
				case 1:
					App.ErrorReportMSG("Команда коррекции времени отправлена на прибор.", "Установка времени", Termostat.Common.Interfaces.MsgType.Info);
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetTimeCompleat.ToString());
				break;
				case 2:
					App.ErrorReportMSG("Команда установки времени отправлена на прибор.", "Установка времени", Termostat.Common.Interfaces.MsgType.Info);
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetTimeCompleat.ToString());
				break;
				default:
					App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetTimeBreak.ToString());
				break;
				}
			}

		internal void Getstart_Eco3_1_Time()
			{
			// Opens the link and closes it again with no exchange in between.
			Open_();
			try
				{
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Команда установки серийного номера
		/// </summary>
		internal void SetSerNum(string argument)
			{
			// snum is cleared first. It is set only when CMD22 succeeds and the read of 6 units at
			// 94, taken after a 1 s pause, also succeeds. Exceptions from the command or the read
			// reach the caller after Close.
			snum = null;
			Open_();
			try
				{
				if (CMD22(argument))
					{
					System.Threading.Thread.Sleep(1000);
					byte[] datasn = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 94, 6);
					if (App.mb.HasError)
						throw new Exception("ошибка чтения данных");
					snum = ArrayConverter.ReadString(ref datasn, 0, 12);
					}
				}
			finally
				{ 
				App.mb.Close();
				}
			}

		/// <summary>
		///     Событие окончания установки серийного номера
		/// </summary>
		internal void SetSerNumCompleat()
			{
			// A null or empty serial fires the Break event; otherwise the value read back travels
			// with the completion event.
			if (string.IsNullOrEmpty(snum))
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetSerNumBreak.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetSerNumCompleat.ToString(), new ElementEventArgs(snum));
			}


		/// <summary>
		///     Диагностика, температура холодного спая
		/// </summary>
		internal void GetDiagnosticValues()
			{
			// Reads four ranges and decodes them with From_Array into diag, which is cleared first
			// so that any failure leaves null.
			Open_();
			try
				{
				diag = null;
				ushort offsetParam1 = 0;
				ushort offsetParam2 = 2008;
				ushort offsetParam3 = 2484;
				ushort offsetParam4 = 2500;
				int offsetParamend = 100;
				ushort offsetParam7 = 2098;
				ushort offsetParam8 = 2490;

				// Units: 100 - 0 = 100, 2098 - 2008 = 90, 2490 - 2484 = 6, and 2500 - 2500 + 4 =
				// 4. The buffer is (100 + 90 + 6 + 4) * 2 = 400 bytes.
				ushort len1 = (ushort)(offsetParamend - offsetParam1);
				ushort len2 = (ushort)(offsetParam7 - offsetParam2);
				ushort len3 = (ushort)(offsetParam8 - offsetParam3);
				ushort len4 = (ushort)(offsetParam4 - offsetParam4 +4);

				byte[] temp = new byte[(len1 + len2 + len3 + len4) * 2];

				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam1, len1);
				// A failure sets isreadOK false and returns with diag still null.
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data1 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam2, len2);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data2 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam3, len3);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}

				byte[] data3 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, offsetParam4, len4);
				if (App.mb.HasError)
				{
					isreadOK = false;
					return;
				}
				

				int offset = 0;
				data.CopyTo(temp, offset);
				offset += data.Length;
				data1.CopyTo(temp, offset);
				offset += data1.Length;
				data2.CopyTo(temp, offset);
				offset += data2.Length;
				data3.CopyTo(temp, offset);
				offset += data3.Length;

				diag = ArrayConverter.From_Array(temp);
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal void GetDiagnosticCompleat()
			{
			if (diag != null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetDiagnosticCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetDiagnosticBreak.ToString());
			}

		/// <summary>
		/// Задает минимальное значение канала
		/// </summary>
		internal void SendMin(CMD_param arg)
			{
			// Sends command 18 with the channel and the value from arg.getfloat(), waits 2 s, then
			// reads 8 units at 40 into A and B. commandsend holds the write result, but the
			// read-back runs either way. A null or short reply throws into the catch and sets
			// commandsend false.
			App.mb.Open();
			commandsend = true;
			try
				{
				sending = arg.ch;

				commandsend = CMD_(18, (short)arg.ch, arg.getfloat());
				System.Threading.Thread.Sleep(2000);
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 40, 8);
				int offset = 0;
				// Channel 1 takes the floats at bytes 0 and 4; every other channel takes those at
				// bytes 8 and 12.
				if (arg.ch == 1)
					{
					A = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					B = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					}
				else
					{
					offset = 8;
					A = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					B = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					}
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal void SendMinCompleat()
			{
			// sending travels with the success event, so the handler knows which channel was set.
			if (commandsend)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SendMinCompleat.ToString(), new ElementEventArgs(sending));
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SendMinBreak.ToString());

			}

		/// <summary>
		///     Задает максимальное значение канала
		/// </summary>
		internal void SendMax(CMD_param arg)
			{
			// Same exchange as SendMin, including command 18; only the events fired by
			// SendMaxCompleat differ.
			App.mb.Open();
			commandsend = true;
			try
				{
				sending = arg.ch;
				commandsend = CMD_(18, (short)arg.ch, arg.getfloat());
				System.Threading.Thread.Sleep(2000);
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 40, 8);
				int offset = 0;
				if (arg.ch == 1)
					{
					A = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					B = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					}
				else
					{
					offset = 8;
					A = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					B = System.BitConverter.ToSingle(data, offset);
					offset += 4;
					}
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal void SendMaxCompleat()
			{
			if (commandsend)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SendMaxCompleat.ToString(), new ElementEventArgs(sending));
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SendMaxBreak.ToString());
			}

		/// <summary>
		///     Калибровка
		/// </summary>
		internal void Calibrate(int argument)
			{
			// Command 17 with the argument as parameter, plus a float of 0 when the argument is 0
			// and 500 otherwise.
			App.mb.Open();
			commandsend = true;
			try
				{
				sending = argument;
					if (argument == 0)
						commandsend = CMD_(17, (short)argument, 0);
						else 
						commandsend = CMD_(17, (short)argument, 500);
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal void CalibrateCompleat()
			{
			// The 15 s wait blocks the calling thread before the success event; a failure fires
			// JobCalibrateBreak at once.
			if (commandsend)
				{
                System.Threading.Thread.Sleep(15000);
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.CalibrateCompleat.ToString());
				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.JobCalibrateBreak.ToString());
			}

		/// <summary>
		///     Калибровка начала шкалы
		/// </summary>
		internal void OffsetCalibrate(CMD_param arg)
			{
			// Command 67 with the channel and the value from arg.getfloat().
			App.mb.Open();
			commandsend = true;
			try
				{
				sending = arg.ch;

				commandsend = CMD_(67, (short)arg.ch, arg.getfloat());
				}
			catch
				{
				commandsend = false;
				return;
				}
			finally
				{
				App.mb.Close();
				}
			}

		internal void OffsetCalibrateCompleat()
			{
			if (commandsend)
				{
                System.Threading.Thread.Sleep(15000);
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OffsetCalibrateCompleat.ToString());
				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.OffsetCalibrateBreak.ToString());
			}

		/// <summary>
		///     Передача команды 16
		/// </summary>
		internal void SetCMD16()
			{
			// Command 16 with 0xA5AD as its 32-bit parameter; an exception only sets commandsend
			// false.
			App.mb.Open();
			commandsend = true;
			try
				{
				commandsend = CMD_U(16, (UInt32)0xA5AD);
				}
			catch
				{
				commandsend = false;
				}
			finally
				{
				App.mb.Close();
				}
			}

		/// <summary>
		///     Ответ передачи команды 16
		/// </summary>
		internal void SetCMD16Compleat()
			{
			// Blocks for 5 s before firing the success event.
			if (commandsend)
				{
				System.Threading.Thread.Sleep(5000);
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetCMD16Compleat.ToString());
				}
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.SetCMD16Break.ToString());
			}

		/// <summary>
		/// Identity strings filled by GetDevID under the keys SN, CRCCFG, CRCPO, Version and
		/// DevData.
		/// </summary>
		public Dictionary<string, string> DevId;

		public void GetDevID()
			{
			// A fresh dictionary is created before reading; GetDevIDCompleat treats any non-empty
			// dictionary as success and an empty one as a Break.
			DevId = new Dictionary<string, string>();

			App.mb.Open();
			try
			{
				// 6 units at 94 hold the serial. 8 units at 2000 give 16 bytes: CRC bytes at 0-1
				// and 4-5, version bytes at 8-11 and the DevData value at 12-15.
				byte[] data = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 94, 6);
				byte[] data1 = App.mb.ReadBytesnoTryMassive_not_reopen((byte)((MechanismDev)Device).Address, 2000, 8);

				DevId.Add("SN", ArrayConverter.ReadString(ref data, 0, 12));
				// Bytes 1 and then 0 are printed as hex, so bytes 0x34 and 0x12 give "0x1234";
				// CRCPO does the same with bytes 5 and 4.
				DevId.Add("CRCCFG", @"0x" +
				BitConverter.ToString(data1, 1, 1).Replace(@"-", "") +
				BitConverter.ToString(data1, 0, 1).Replace(@"-", ""));
				DevId.Add("CRCPO", @"0x" +
				BitConverter.ToString(data1, 5, 1).Replace(@"-", "") +
				BitConverter.ToString(data1, 4, 1).Replace(@"-", ""));
				DevId.Add("Version", convrtarraytodevversion(data1, 8));
				DevId.Add("DevData", convrtarraytodevdata(data1, 12));
				}
			finally
				{
				App.mb.Close();
				}
			}


		public void GetDevIDCompleat()
			{
			if (DevId == null)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetDevIDBreak.ToString());
			else if (DevId.Count != 0)
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetDevIDCompleat.ToString());
			else
				App.Eventpool.FireEvent(EventPoolEnum.EventPoolAllowedEvents.GetDevIDBreak.ToString());
			}


		public string convrtarraytodevversion(byte[] value, int offset)
			{
			if (value == null)
				return "";
			string s = "";
			try
			{
				for (int i = 0; i < 3; i++)
					{
					s += value[i + offset].ToString();
					s += ".";
					}
				s += value[3 + offset].ToString();
				}
			catch
				{
				return s;
				}
			return s;
			}

		/// <summary>
		/// Reads a UInt32 at offset and splits its lowest six decimal digits into three two-digit
		/// groups, printed from the highest. 123456 gives "12.34.56", and 70809 gives "7.8.9"
		/// because groups carry no leading zeros. Digits above the sixth are dropped, and null or
		/// too few bytes give "".
		/// </summary>
		public string convrtarraytodevdata(byte[] value, int offset)
			{
			if (value == null)
				return "";
			string s = "";
			try
			{
				UInt32 ddat = System.BitConverter.ToUInt32(value, offset);

				List<string> dd = new List<string>();
				UInt32 tmp = ddat;
				for (int i = 0; i < 3; i++)
					{
					// tmp - (tmp / 100) * 100 equals tmp mod 100, the lowest two decimal digits.
					UInt32 tmp2 = (tmp - ((tmp / 100) * 100));
					dd.Add(tmp2.ToString());
					tmp = tmp / 100;
					}

				for (int i = 2; i > 0; i--)
					{
					s += dd[i];
					s += ".";
					}
				s += dd[0];
				}
			catch
				{
				return s;
				}
			return s;
			}
		}
	}
