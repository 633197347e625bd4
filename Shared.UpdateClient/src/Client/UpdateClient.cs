/*
 * Keeps a static update checker that identifies the machine by an MD5 hash of its sorted MAC
 * addresses, posts the product id, version and build to an update service, and hands any answer to
 * a listener. The static constructor loads persisted settings. Initialize then fills the request
 * fields, reloads settings for the real product id, and may start a check. CheckUpdates runs
 * SendRequest through CoreTools.RunAsync once the configured number of days has passed.
 * SendRequest records the check time and saves settings whatever the outcome. The default listener
 * opens an update form on the parent control's thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using Shared.Core;
using Shared.ProxyClient.XML;
using Shared.UpdateClient.Forms;
using Shared.UpdateClient.XML;
using Shared.UpdateClient.XML.CompactUpdateReques;
using Shared.UpdateClient.XML.CompactUpdateRespons;

namespace Shared.UpdateClient.Client
{
	public static class UpdateClient
	{
		public const string UpdateBaseUrl = @"https://www.updates.example/Services/UpdateService.ashx?action=update";

		/// <summary>
		/// The address from the program's config (appSettings key UpdateServiceUrl), else UpdateBaseUrl.
		/// </summary>
		public static string UpdateUrl
		{
			get { return ConfigurationManager.AppSettings["UpdateServiceUrl"] ?? UpdateBaseUrl; }
		}

		#region Properties

		static UpdateSettings _Settings;
		/// <summary>
		/// Access to the UpdateSettings object
		/// </summary>
		public static UpdateSettings Settings
		{
			get { return _Settings; }
		}
		
		/// <summary>
		/// One request object is reused by every send: Initialize fills its product fields and
		/// SendRequest stamps the UUID just before serializing.
		/// </summary>
		internal static readonly CompactUpdateRequest UpdateMessage;

		/// <summary>
		/// Access the Product Name attribute
		/// </summary>
		public static string ProductId
		{
			get { return UpdateMessage.ProductId; }
		}

		/// <summary>
		/// Access the Product Version attribute
		/// </summary>
		public static string ProductVersion
		{
			get { return UpdateMessage.ProductVersion; }
		}

		/// <summary>
		/// Access the Product Build attribute
		/// </summary>
		public static int ProductBuild
		{
			get { return UpdateMessage.ProductBuild; }
		}

		#endregion

		/// <summary>
		/// UpdateMessage must exist before InitSettings, because ReadSettings reads ProductId from
		/// it. At this point ProductId is the new object's default, so Initialize loads settings
		/// again once the real id is set.
		/// </summary>
		static UpdateClient()
		{
			UpdateMessage = new CompactUpdateRequest();
			InitSettings(true);
		}

		/// <summary>
		/// Stored settings are kept only if ReadSettings finds them saved on this machine.
		/// Otherwise defaults are applied: the caller's automatic flag, a one-day interval
		/// (CheckUpdates subtracts it in days) and a fresh Uuid.
		/// </summary>
		static void InitSettings(bool bAutomaticUpdate)
		{
			if (!ReadSettings())
			{
				_Settings.AutomaticUpdate = bAutomaticUpdate;
				_Settings.UpdateInterval = 1;

				// Create unique id
				StringBuilder sbStringConcat = new StringBuilder();
				foreach (string strMacAddress in GetMacAddressList())
					sbStringConcat.Append(strMacAddress);

				// If there are no MAC addresses, generate a random string
				if(sbStringConcat.Length == 0)
					sbStringConcat.Append(new Random((int)DateTime.Now.TimeOfDay.Ticks).Next().ToString());

				// BitConverter.ToString turns the 16-byte MD5 hash into 16 hex pairs joined by
				// hyphens, a 47-character string.
				byte[] messageBytes = (new ASCIIEncoding()).GetBytes(sbStringConcat.ToString());
				byte[] hashValue = new MD5CryptoServiceProvider().ComputeHash(messageBytes);
				_Settings.Uuid = BitConverter.ToString(hashValue);
			}
			// This reset makes Initialize store its own value only after calling InitSettings.
			_bMultiArchitectureMode = false;
		}
		
		/// <summary>
		/// Initialize the UpdateClient object
		/// </summary>
		/// <param name="strProductId"></param> 
		/// <param name="strVersion"></param>
		/// <param name="iBuild"></param>
		/// <param name="ctrlParent">A Control object for Invoke purposes</param>
		/// <param name="bForceNoCheck">Skip the connection with the UpdateService</param> 
		/// <param name="bWebViewerMode"></param>
		/// <param name="bAutomaticUpdateDefaultValue" default="true">Value used during restore</param>
		/// <param name="bMultiArchitectureMode"></param>
		/// <param name="bManualSetupRequired"></param>
		/// <param name="listener"></param>
		public static void Initialize(
			string strProductId,
			string strVersion,
			int iBuild,
			Control ctrlParent,
			bool bForceNoCheck,
			bool bWebViewerMode,
			bool bAutomaticUpdateDefaultValue = true,
			bool bMultiArchitectureMode = false,
			bool bManualSetupRequired = false,
			IUpdateListener listener = null)
		{
			// The build must fit in the range -32768 to 32767, or Convert.ToInt16 throws an
			// OverflowException.
			UpdateMessage.ProductBuild = Convert.ToInt16(iBuild);
			UpdateMessage.ProductId = strProductId;
			UpdateMessage.ProductVersion = strVersion;
			
			_ctrlParent = ctrlParent;

			_bWebViewerMode = bWebViewerMode;
			_bManualSetupRequired = bManualSetupRequired;
			InitSettings(bAutomaticUpdateDefaultValue);
			// Stored after InitSettings, which resets it.
			_bMultiArchitectureMode = bMultiArchitectureMode;
			
			// With the default listener, a non-null response opens the update form, and only if a
			// parent control was given.
			if (_Settings.AutomaticUpdate && !bForceNoCheck)
				CheckUpdates( false, listener ?? new UpdateListener() );
		}
		
		/// <summary>
		/// Interfaces with an empty physical address are skipped. An exception stops the
		/// enumeration but keeps the addresses already collected. Sorting makes the concatenated id
		/// independent of the order in which interfaces are reported.
		/// </summary>
		static List<string> GetMacAddressList()
		{
			List<string> macs = new List<string>();
			try
			{
				foreach ( NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces() )
				{
					PhysicalAddress pa = ni.GetPhysicalAddress();

					string addr = pa.GetAddressBytes().Length > 0 ? pa.ToString() : null;
					if ( addr != null )
						macs.Add(addr);
				}
			}
			catch(Exception)
			{
				if (Debugger.IsAttached)
					Debugger.Break();
			}
			macs.Sort();
			return macs;
		}
		
		/// <summary>
		/// Read the stored settings and configure them
		/// </summary>
		/// <returns>True if update settings were found</returns>
		static bool ReadSettings()
		{
			// Settings count as this machine's if any stored MAC address is present now. Settings
			// saved elsewhere have no match, so InitSettings generates new defaults and a new
			// Uuid.
			_Settings = UpdateSettings.GetInstance(ProductId);
			List<string> macs = GetMacAddressList();
			foreach ( string settingsMac in _Settings.MacAddresses )
				if (macs.Contains(settingsMac))
					return true;
			return false;
		}

		/// <summary>
		/// Save the update settings
		/// </summary>
		public static void SaveSettings()
		{
			// Recording the current MACs lets the next ReadSettings accept these settings on this
			// machine.
			_Settings.MacAddresses = GetMacAddressList();
			_Settings.Save();
		}
		
		/// <summary>
		/// Perform normal center update if time is right
		/// </summary>
		/// <param name="bForceCheck"></param>
		public static void CheckUpdates(bool bForceCheck, IUpdateListener listener)
		{
			// Example: with interval 1, LastUpdate yesterday at 10:00 and now today at 11:00, now
			// minus one day is yesterday at 11:00, which is at or after LastUpdate, so the check
			// runs.
			if (bForceCheck || DateTime.Now.AddDays(-_Settings.UpdateInterval) >= _Settings.LastUpdate)
				CoreTools.RunAsync(typeof(UpdateClient), () => SendRequest( listener ));
		}

		/// <summary>
		/// Synchronous version of the update check. Will wait for a response from the server.
		/// </summary>
		/// <returns></returns>
		public static CompactUpdateResponse CheckUpdatesSync()
		{
			// Passing a null listener means no form is opened. The call blocks the caller until
			// the request finishes or hits its 4-second timeouts.
			return SendRequest(null);
		}

		public static void CheckUpdates(bool bForceCheck)
		{
			CheckUpdates( bForceCheck, new UpdateListener() );
		}

		static CompactUpdateResponse SendRequest(IUpdateListener listener)
		{
			CompactUpdateResponse updateResponse = null;

			try
			{
				WebRequest reqUpdate = ProxySettings.GetInstance().GetWebRequest(UpdateUrl);
				HttpWebRequest reqUpdateHttp = (HttpWebRequest)reqUpdate;
				reqUpdateHttp.Timeout = 4000;     // 4 seconds
				reqUpdateHttp.ReadWriteTimeout = 4000;     // 4 seconds
				reqUpdateHttp.SendChunked = false;
				reqUpdate.Method = "POST";
				reqUpdate.ContentType = "text/xml";

				WebResponse resUpdate;
				using (Stream stream = reqUpdate.GetRequestStream())
				{
					CompactUpdateRequestSerializer serializer = new CompactUpdateRequestSerializer();
					UpdateMessage.UUID = _Settings.Uuid;
					serializer.Serialize( stream, UpdateMessage );
				}
				
				// LastUpdate is set before the response is read, so a failed response still counts
				// as a check and postpones the next automatic one. The finally block persists it.
				_Settings.LastUpdate = DateTime.Now;
				resUpdate = reqUpdate.GetResponse();

				HttpWebResponse hwrUpdate = resUpdate as HttpWebResponse;
				// Status 200, 204 and 400 all continue to body reading, so an empty or unparsable
				// body yields a null response.
				if (hwrUpdate != null && hwrUpdate.StatusCode != HttpStatusCode.OK
					&& hwrUpdate.StatusCode != HttpStatusCode.NoContent
					&& hwrUpdate.StatusCode != HttpStatusCode.BadRequest)
					listener.OnUpdateRequestFailed(
						new WebException(@"Error. (HttpStatusCode = " + hwrUpdate.StatusCode + @")"));
				else
				{
					try
					{
						using (Stream stResponse = resUpdate.GetResponseStream())
						{
							if (stResponse != null)
								using (Stream stResponseCopy = new MemoryStream())
								{
									// The body is copied into memory so its length can be tested.
									// An empty body reaches the listener as a success with a null
									// response.
									CoreTools.CopyStream(stResponse, stResponseCopy);
									stResponseCopy.Position = 0;
									if (stResponseCopy.Length > 0)
									{
										CompactUpdateResponseSerializer deserializer = new CompactUpdateResponseSerializer();
										updateResponse =
											(CompactUpdateResponse)deserializer.Deserialize(stResponseCopy);

										if (listener != null)
											listener.OnUpdateRequestSucceeded(updateResponse);
									}
									else
									{
										if (listener != null)
											listener.OnUpdateRequestSucceeded(updateResponse);
									}
								}
							else
							{
								if (listener != null)
									listener.OnUpdateRequestSucceeded(updateResponse);
							}
						}
					}
					catch (Exception ex)
					{
						// Errors while reading or parsing go to standard error, and the listener
						// is still called as a success with updateResponse as it stands.
						Console.Error.WriteLine(ex.GetType() + @" in UpdateClient:");
						Console.Error.WriteLine(ex.Message);
						Console.Error.WriteLine(ex.StackTrace);
						if (listener != null)
							listener.OnUpdateRequestSucceeded(updateResponse);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures in building, sending or awaiting the request end here. Only the
				// exception type and message are written, and the listener again sees a success
				// with the current response.
				Console.Error.WriteLine(ex.GetType() + @" in UpdateClient:");
				Console.Error.WriteLine(ex.Message);
				if (listener != null)
					listener.OnUpdateRequestSucceeded(updateResponse);
				return updateResponse;
			}
			finally
			{
				// Settings are saved on every path, including the early return in the catch above.
				_Settings.Save();
			}
			return updateResponse;
		}

		/// <summary>
		/// The default listener ignores failures. It opens the form only for a non-null response
		/// when a parent control was supplied.
		/// </summary>
		class UpdateListener : IUpdateListener
		{
			public void OnUpdateRequestFailed(Exception e)
			{ }

			public void OnUpdateRequestSucceeded(CompactUpdateResponse response)
			{
				if (response != null && _ctrlParent != null)
				{
					// BeginInvoke queues the form onto the control's thread when the callback
					// arrives from another thread. The background check from CheckUpdates is such
					// a case.
					if (_ctrlParent.InvokeRequired)
						_ctrlParent.BeginInvoke(new OpenFormDelegate(OpenUpdateForm), response);
					else
						OpenUpdateForm(response);
				}
			}
			
			delegate void OpenFormDelegate( CompactUpdateResponse response );

			void OpenUpdateForm( CompactUpdateResponse response )
			{
				UpdateForm f = new UpdateForm(
					false,
					response,
					UpdateMessage.ProductId,
					_bWebViewerMode,
					_bMultiArchitectureMode,
					_bManualSetupRequired);
				
				// In web viewer mode the form is modeless. Otherwise ShowDialog blocks that thread
				// until the form closes.
				if (_bWebViewerMode)
					f.Show( _ctrlParent );
				else
					f.ShowDialog( _ctrlParent );
			}
		}

		/// <summary>
		/// Initialize sets these fields, and the listener reads them when building the update form.
		/// </summary>
		static Control _ctrlParent;
		static bool _bWebViewerMode;
		static bool _bMultiArchitectureMode;
		static bool _bManualSetupRequired;
	}
}
