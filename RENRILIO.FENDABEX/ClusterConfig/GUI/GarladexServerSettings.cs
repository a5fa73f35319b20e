/*
 * Holds the server-side settings collected by the cluster configuration GUI: server name or IP,
 * backup domain, server and local agent ports, default var and sys directories, dual-stack
 * addresses and a list of created directories. Most string setters log the change and trim the
 * value. The name and IP setters work together: a name that parses as an IP address is sent to the
 * IP setter, and UseServerNameNotIP changes depending on whether a usable name exists. Setting the
 * server port also recomputes the agent local port, so the order of those two assignments matters.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.IO;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.ClusterConfig.GUI.Properties;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI {
	internal class GarladexServerSettings {
		#region Fields

		/// <summary>
		/// True at start; set false only by GarladexServerIP while the name is uninitialized, and
		/// set true again when an initialized name is assigned.
		/// </summary>
		private bool
			useServerNameNotIP = true;
		private string
			garladexServerName = ClusterConstants.NotAvailableStringConst;
		private string
			garladexServerIP = string.Empty;
		private string
			garladexBackupDomain = Resources.DefaultGarladexClientDomain;
		private string
			garladexServerPortNumber = ClusterConstants.DefaultGarladexServerPort;
		private string
			garladexAgentLocalPortNumber = ClusterConstants.DefaultGarladexLocalPort ;
		private string
			defaultGarladexClusterVarDir = ClusterConstants.NotAvailableStringConst;
		private string
			garladexSysDir = ClusterConstants.NotAvailableStringConst;
		private string
			netBinIp;
		private string
			ipv4Address = string.Empty;
		private string
			ipv6Address = string.Empty;
		private bool
			isDualStackServer = false;

		/// <summary>
		/// Public and filled by callers; the constructor only creates it empty.
		/// </summary>
		public List<DirectoryInfo>
			CreatedDirectories;
		#endregion

		#region Properties

		/// <summary>
		/// The IPv4, IPv6 and dual-stack values are plain storage with no logging or trimming, and
		/// nothing here links them to GarladexServerIP.
		/// </summary>
		internal string Ipv4Address {
			get { return ipv4Address; }
			set { ipv4Address = value; }
		}

		internal string Ipv6Address {
			get { return ipv6Address; }
			set { ipv6Address = value; }
		}

		internal bool IsDualStackServer {
			get { return isDualStackServer; }
			set { isDualStackServer = value; }
		}

		internal bool UseServerNameNotIP {
			get { return useServerNameNotIP; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.UseServerNameNotIP from '" + useServerNameNotIP.ToString() + "' to '" + value.ToString() + "'.");
				useServerNameNotIP = value;
			}
		}

		/// <summary>
		/// A value that parses as an IP address goes to GarladexServerIP and leaves the stored name
		/// as it was; anything else is trimmed and stored as the name.
		/// </summary>
		internal string GarladexServerName {
			get { return garladexServerName; }
			set {

				bool isNameOneIp = false;
				try {
					IPAddress addr;
					var result = IPAddress.TryParse(value, out addr);
					if (result) {
						isNameOneIp = true;
					}

				} catch (Exception) { }

				if (isNameOneIp) {
					// do not use ip address here. use GarladexServerIp property.
					GarladexServerIP = value;
				} else {
					Program.Logger.Debug("Changing GarladexServerSettings.GarladexServerName from '" + garladexServerName.ToString() + "' to '" + value.ToString() + "'.");
					garladexServerName = value;
					garladexServerName = garladexServerName.Trim();

					// Only a name that IsStringUninitialized rejects as uninitialized turns name
					// mode on; assigning an uninitialized value leaves the flag as it was.
					if (!ClusterConfigWizardData.IsStringUninitialized(garladexServerName)) {
						UseServerNameNotIP = true;
					}
				}
			}
		}

		internal string GarladexServerIP {
			get { return garladexServerIP; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.GarladexServerIP from '" + garladexServerIP.ToString() + "' to '" + value.ToString() + "'.");
				garladexServerIP = value;
				garladexServerIP = garladexServerIP.Trim();

				// If a usable name is already stored the flag is left alone, so an existing name
				// keeps precedence over a newly set IP.
				if (ClusterConfigWizardData.IsStringUninitialized(GarladexServerName)) {
					UseServerNameNotIP = false;
				}
			}
		}

		internal string GarladexBackupDomain {
			get { return garladexBackupDomain; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.GarladexBackupDomain from '" + garladexBackupDomain.ToString() + "' to '" + value.ToString() + "'.");
				garladexBackupDomain = value;
				garladexBackupDomain = garladexBackupDomain.Trim();
			}
		}

		internal string GarladexServerPortNumber {
			get { return garladexServerPortNumber; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.GarladexServerPortNumber from '" + garladexServerPortNumber.ToString() + "' to '" + value.ToString() + "'.");
				garladexServerPortNumber = value;
				garladexServerPortNumber = garladexServerPortNumber.Trim();

				int port = 0;
				try {
					port = int.Parse(garladexServerPortNumber);
					// The local port is always the server port plus two: "28000" gives "28002".
					GarladexAgentLocalPortNumber = (port + 2).ToString();
				} catch (Exception) {
					port = 28001;
					GarladexAgentLocalPortNumber = ClusterConstants.DefaultGarladexLocalPort;
					Program.Logger.Warn(String.Format(Resources.Warn_Unable_Update_Agent_Loc_Port, 
						ApplicationConfig.AppShortName, ApplicationConfig.AppShortName,
						garladexServerPortNumber, ClusterConstants.DefaultGarladexLocalPort));
				}
			}
		}

		/// <summary>
		/// Changed automatically whenever GarladexServerPortNumber is set, so set this after the
		/// server port to keep a custom value.
		/// </summary>
		internal string GarladexAgentLocalPortNumber {
			get { return garladexAgentLocalPortNumber; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.GarladexAgentLocalPortNumber from '" + garladexAgentLocalPortNumber.ToString() + "' to '" + value.ToString() + "'.");
				garladexAgentLocalPortNumber = value;
				garladexAgentLocalPortNumber = garladexAgentLocalPortNumber.Trim();
			}
		}

		internal string DefaultGarladexClusterVarDir {
			get { return defaultGarladexClusterVarDir; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.DefaultGarladexClusterVarDir from '" + defaultGarladexClusterVarDir.ToString() + "' to '" + value.ToString() + "'.");
				defaultGarladexClusterVarDir = value;
				defaultGarladexClusterVarDir = defaultGarladexClusterVarDir.Trim();
			}
		}

		internal string GarladexSysDir {
			get { return garladexSysDir; }
			set {
				Program.Logger.Debug("Changing GarladexServerSettings.DefaultGarladexClusterSysDir from '" + garladexSysDir.ToString() + "' to '" + value.ToString() + "'.");
				garladexSysDir = value;
				garladexSysDir = garladexSysDir.Trim();
			}
		}

		/// <summary>
		/// Unlike the logged setters, this stores the value as given, without trimming.
		/// </summary>
		public string NetBinIP {
			get { return netBinIp; }
			set { netBinIp = value; }
		}

		#endregion

		/// <summary>
		/// All other values come from the field initializers.
		/// </summary>
		internal GarladexServerSettings() {
			CreatedDirectories = new List<DirectoryInfo>();
		}
	}
}
