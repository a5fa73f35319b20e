/*
 * Holds the client-side cluster settings: an installed flag, an auto-register flag, var and sys
 * directory paths, a service account name and password, and IP addresses and DNS names. The
 * addresses and names are not stored here but passed through to an MSClusterGroupService that is
 * created on first use. Most setters log the old and new value through Program.Logger, and the
 * directory setters also trim. Clear restores the same three values the constructor sets and is
 * virtual so derived settings can reset more.
 */
using System.Collections.Generic;
using RENRILIO.FENDABEX.Common;
using RENRILIO.FENDABEX.WMI.MSCluster;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI  {
	///<summary>
	/// Stores Base client settings. Do not use this class in GUI Wizard.
	///</summary>
	internal class ClientSettingsBase {
		#region Fields

		/// <summary>
		/// Created by whichever of IpAddresses or DnsNames is touched first, so both properties
		/// share one instance and a list set through one is read back from that same object.
		/// </summary>
		private MSClusterGroupService ClusterGroupService;
		private bool isInstalled;
		private string garladexClusterVarDir = string.Empty;
		private string garladexClusterSysDir = string.Empty;
		private bool autoRegisterClient = true;
		/// <summary>
		/// The service account name and password start as the not-available marker, and neither the
		/// constructor nor Clear changes them.
		/// </summary>
		private string serviceStartName = ClusterConstants.NotAvailableStringConst;
		private string servicePassword = ClusterConstants.NotAvailableStringConst;

		#endregion
		#region Properties

		internal bool IsInstalled {
			get { return isInstalled; }
			set { isInstalled = value; }
		}

		internal bool AutoRegisterClient {
			get { return autoRegisterClient; }
			set {
				// Setting null throws a NullReferenceException before the field changes, because
				// the log message calls ToString on the new value; the same holds for the logging
				// string setters below.
				Program.Logger.Debug("Changing ClientSettingsBase.AutoRegisterClient from '" + autoRegisterClient.ToString() + "' to '" + value.ToString() + "'.");
				autoRegisterClient = value;
			}
		}

		internal string GarladexClusterVarDir {
			get { return garladexClusterVarDir; }
			set {
				Program.Logger.Debug("Changing ClientSettingsBase.GarladexClusterVarDir from '" + garladexClusterVarDir.ToString() + "' to '" + value.ToString() + "'.");
				garladexClusterVarDir = value;
				// Trimming after the assignment stores "  D:\var " as "D:\var", while the log line
				// shows the untrimmed input.
				garladexClusterVarDir = garladexClusterVarDir.Trim();
			}
		}

		internal string GarladexClusterSysDir {
			get { return garladexClusterSysDir; }
			set {
				Program.Logger.Debug("Changing ClientSettingsBase.GarladexClusterSysDir from '" + garladexClusterSysDir.ToString() + "' to '" + value.ToString() + "'.");
				garladexClusterSysDir = value;
				garladexClusterSysDir = garladexClusterSysDir.Trim();
			}
		}

		internal string ServiceStartName {
			get { return serviceStartName; }
			set {
				Program.Logger.Debug("Changing FailoverClientSettings.ServiceStartName from '" + serviceStartName.ToString() + "' to '" + value.ToString() + "'.");
				serviceStartName = value;
			}
		}

		internal string ServicePassword {
			get { return servicePassword; }
			set {
				// Only the fact of a change is logged, never the old or new password.
				Program.Logger.Debug("Changing FailoverClientSettings.ServicePassword.");
				servicePassword = value;
			}
		}

		internal List<string> IpAddresses {
			get {
				// Reading this property already creates the service object, so a getter call has a
				// side effect.
				if (ClusterGroupService == null) {
					ClusterGroupService = new MSClusterGroupService();
				}

				return ClusterGroupService.IpAddresses;
			}
			set {
				if (ClusterGroupService == null) {
					ClusterGroupService = new MSClusterGroupService();
				}

				ClusterGroupService.IpAddresses = value;
			}
		}

		internal List<string> DnsNames {
			get {
				if (ClusterGroupService == null) {
					ClusterGroupService = new MSClusterGroupService();
				}

				return ClusterGroupService.DnsNames;
			}
			set {
				if (ClusterGroupService == null) {
					ClusterGroupService = new MSClusterGroupService();
				}

				ClusterGroupService.DnsNames = value;
			}
		}
		#endregion
		/// <summary>
		/// Leaves GarladexClusterSysDir empty while GarladexClusterVarDir gets the not-available
		/// marker; service account fields keep their field defaults.
		/// </summary>
		internal ClientSettingsBase() {
			IsInstalled = false;
			AutoRegisterClient = true;
			GarladexClusterVarDir = ClusterConstants.NotAvailableStringConst;
		}

		/// <summary>
		/// Leaves GarladexClusterSysDir, the service account values and the addresses and DNS names
		/// in ClusterGroupService unchanged.
		/// </summary>
		internal virtual void Clear() {
			IsInstalled = false;
			AutoRegisterClient = true;
			GarladexClusterVarDir = ClusterConstants.NotAvailableStringConst;
		}
	}
}	
