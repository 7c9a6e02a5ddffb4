using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using WelriZa.Client.Controls;

namespace WelriZa.Client
{
    /// <summary>
    /// Options page plugin that loads, holds and saves the add-in's user options and the per-camera
    /// SEI strings as static state shared by the rest of the client.
    /// </summary>
    class BDewarping_OptionsDialogPlugin : OptionsDialogPlugin
    {
        /// <summary>
        /// These keys name the stored properties, so renaming one orphans any value already saved
        /// under the old key.
        /// </summary>
        private const string propUseGPU = "WelriZa.ODP.UseGPU";
        private const string propSnapPath = "WelriZa.ODP.SnapPathNew";
        private const string propFormat = "WelriZa.ODP.Format";
        private const string propSeiString = "WelriZa.ODP.SEIString";
        private const string propWarnings = "WelriZa.ODP.DisableWarnings";
        private const string propScaling = "WelriZa.ODP.UseYUV";

        /// <summary>
        /// Keys in this map are propSeiString followed by a camera Guid, and each value is written
        /// back as its own property by DumpProperties.
        /// </summary>
        internal static Dictionary<string, string> _SeiMap = null;
        internal static System.Threading.Mutex _dictMutex = null;

        internal static bool UseGPU
        {
            get;
            set;
        }

        internal static bool UsePNG
        {
            get;
            set;
        }

        internal static bool DisableWarnings
        {
            get;
            set;
        }


        internal static bool ScaleDownImages
        {
            get;
            set;
        }

        internal static string SnapshotPath
        {
            get;
            set;
        }

        private BDewarping_OptionsUserControl _userControl;

        /// <summary>
        /// The finalizer saves the current options; the shared SEI map and mutex stay for the rest
        /// of the client.
        /// </summary>
        ~BDewarping_OptionsDialogPlugin()
        {
            DumpProperties();
            _userControl = null;
        }

        /// <summary>
        /// Constructor to fetch the saved properties.
        /// </summary>
        public BDewarping_OptionsDialogPlugin()
        {
            // The map and mutex are static, so only the first instance creates them and later
            // instances keep the entries already loaded.
            if (_SeiMap == null)
            {
                // SEI setup stuff
                _SeiMap = new Dictionary<string, string>();
            }

            // Create one
            if (_dictMutex == null)
                _dictMutex = new System.Threading.Mutex();

            // In offline mode the settings come from the XML file that Export wrote, because the
            // server-side property store is not used then.
            if (EnvironmentManager.Instance.SmartClientInOfflineMode)
            {
                string configPath = AppDomain.CurrentDomain.BaseDirectory + @"..\Data\BoschDeawarpingOptions.xml";
                if (System.IO.File.Exists(configPath))
                {
                    string xmlString = System.IO.File.ReadAllText(configPath);
                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    xmldoc.LoadXml(xmlString);
                    Deserialize(xmldoc.DocumentElement);
                    xmldoc = null;
                }
                else
                {
                    MessageBox.Show(null, "Config data for the WelriZa Plugin not found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Load the property data
                LoadProperties(false);
            }

            // Each option falls back to a default when it was never saved and also when the stored
            // text is not a valid boolean.
            try
            {
                string useGPU = GetProperty(propUseGPU);
                if (useGPU == null)
                {
                    UseGPU = true;
                }
                else
                {
                    UseGPU = Convert.ToBoolean(useGPU);
                }
            }
            catch
            {
                UseGPU = true;
            }

            try
            {
                // A missing value defaults to true, but an unparsable one falls to false in the
                // catch.
                string usePNG = GetProperty(propFormat);
                if (usePNG == null)
                {
                    UsePNG = true;
                }
                else
                {
                    UsePNG = Convert.ToBoolean(usePNG);
                }
            }
            catch
            {
                UsePNG = false;
            }

            try
            {
                string disableWarnings = GetProperty(propWarnings);
                if (disableWarnings == null)
                {
                    DisableWarnings = false;
                }
                else
                {
                    DisableWarnings = Convert.ToBoolean(disableWarnings);
                }
            }
            catch
            {
                DisableWarnings = false;
            }

            // As with the format option, a missing value gives true and an unparsable one gives
            // false.
            try
            {
                string scaleDownImages = GetProperty(propScaling);
                if (scaleDownImages == null)
                {
                    ScaleDownImages = true;
                }
                else
                {
                    ScaleDownImages = Convert.ToBoolean(scaleDownImages);
                }
            }
            catch
            {
                ScaleDownImages = false;
            }

            try
            {
                // An empty or missing path falls back to the user's desktop folder.
                string path = GetProperty(propSnapPath);
                if (path == null || path == string.Empty)
                {
                    SnapshotPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                }
                else
                {
                    SnapshotPath = path;
                }
                    
            }
            catch
            {
                SnapshotPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            }

            System.Collections.ICollection keys = GetPropertyKeys();

            // Every stored key containing propSeiString is copied into the map, replacing the entry
            // that an earlier instance already loaded into the shared map.
            if (keys != null)
                {
                    // Load any SEI strings if they exist
                    foreach (string s in keys)
                    {
                        if (s.Contains(propSeiString))
                        {
                            string sei = GetProperty(s);

                            _SeiMap[s] = sei;
                        }
                    }
                }
        }

        /// <summary>
        /// Reference to the UC the VideoOS calls to create an instance 
        /// </summary>
        /// <returns></returns>
        public override OptionsDialogUserControl GenerateUserControl()
        {
            // The control gets copies of the static values, and they are copied back only in
            // SaveChanges.
            _userControl = new BDewarping_OptionsUserControl();
            // We save various other props
            _userControl.SnapshotPath = SnapshotPath;
            _userControl.UseGPU = UseGPU;
            _userControl.UsePNG = UsePNG;
            _userControl.DisableWarnings = DisableWarnings;
            _userControl.UseYUV = ScaleDownImages;
            return _userControl;
        }

        /// <summary>
        /// The current values are saved first so the exported XML matches what the offline
        /// constructor later reads from its Data folder.
        /// </summary>
        public void Export(string xmlPath)
        {
            DumpProperties();
            // The file name must stay the same as the one the constructor reads in offline mode.
            using (System.IO.StreamWriter sw = System.IO.File.CreateText(xmlPath + @"\BoschDeawarpingOptions.xml"))
            {
                sw.WriteLine(this.SerializeToXmlNode().OuterXml);
            }

        }

        /// <summary>
        /// This method is called when the close button is clicked in the options pane.
        /// </summary>
        public override void Close()
        {
            DumpProperties();
            _userControl = null;
        }

        /// <summary>
        /// This method stores the various properties
        /// </summary>
        private void DumpProperties()
        {
            SetProperty(propUseGPU, UseGPU.ToString());
            SetProperty(propSnapPath, SnapshotPath);
            SetProperty(propFormat, UsePNG.ToString());
            SetProperty(propWarnings, DisableWarnings.ToString());
            SetProperty(propScaling, ScaleDownImages.ToString());

            if (_SeiMap != null)
            {
                _dictMutex.WaitOne();
                foreach (KeyValuePair<string, string> pair in _SeiMap)
                {
                    SetProperty(pair.Key, pair.Value);
                }
                _dictMutex.ReleaseMutex();
                SaveProperties();
            }
        }

        /// <summary>
        /// Property necessary for display 
        /// </summary>
        public override System.Guid Id
        {
            get { return new Guid("36A69E0D-D7B2-423A-9384-5911C754CD25"); }
        }

        /// <summary>
        /// Initialize the plugin
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// Property necessary for display 
        /// </summary>
        public override string Name
        {
            get { return "WelriZa"; }
        }

        /// <summary>
        /// Called when the "Save Changes" button is pressed - this is the last method and the user control will be deallocated
        /// </summary>
        /// <returns>true</returns>
        public override bool SaveChanges()
        {
            // A null control means the page was never opened, and the current static values are
            // kept.
            if (null != _userControl)
            {
                SnapshotPath = _userControl.SnapshotPath;
                UseGPU = _userControl.UseGPU;
                UsePNG = _userControl.UsePNG;
                DisableWarnings = _userControl.DisableWarnings;
                ScaleDownImages = _userControl.UseYUV;
            }
            _userControl = null;

            return true;
        }

        /// <summary>
        /// Returns null when no SEI string is stored for the camera. Reads take the mutex as writers do.
        /// </summary>
        internal static string GetCameraSEI(Guid CamId)
        {
            string value = null;

            _dictMutex.WaitOne();
            _SeiMap.TryGetValue(propSeiString + CamId.ToString(), out value);
            _dictMutex.ReleaseMutex();

            return value;
        }

        /// <summary>
        /// Remove then Add replaces any existing entry, and the mutex keeps the two steps together
        /// for readers and other writers.
        /// </summary>
        internal static void SetCameraSEI(Guid CamId, string value)
        {
            _dictMutex.WaitOne();

            _SeiMap.Remove(propSeiString + CamId.ToString());
            _SeiMap.Add(propSeiString + CamId.ToString(), value);
            _dictMutex.ReleaseMutex();
        }
    }
}
