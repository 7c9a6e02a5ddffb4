/*
 * Tests that drive the add-in through the host's own platform objects: the constructor gives every
 * test a fresh temporary configuration folder and an initialised definition with initialised
 * toolbar plugins. The helpers act like the host: LoadOptions builds the options plugin from an
 * empty SEI map, ShowViewItem stores a camera through one view item manager and shows it through
 * another, and Press runs a toolbar button through its lifecycle. The tests share static option
 * values on BDewarping_OptionsDialogPlugin and the platform singletons, and the assembly attribute
 * makes them run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using WelriZa.Client;
using WelriZa.Client.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelriZa.Tests
{
    /// <summary>
    /// Drives the add-in as the host joins it: definition, plugins, view item and toolbar buttons.
    /// </summary>
    public class AddInTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test writes into its own
        /// folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "WelriZa.Tests", Guid.NewGuid().ToString());
        private readonly BDewarping_Definition _definition = new BDewarping_Definition();

        public AddInTests()
        {
            Directory.CreateDirectory(_folder);
            // The plugins' option files land in this folder. Later tests write and delete
            // "BDewarping_OptionsDialogPlugin.xml" here to control what a reload finds.
            EnvironmentManager.Instance.ConfigurationFolder = _folder;
            // Every test starts online because the offline test flips this flag, and offline
            // loading reads options from the export file instead of the configuration store.
            EnvironmentManager.Instance.SmartClientInOfflineMode = false;
            _definition.Init();
            // The toolbar plugins are initialised here, before any test creates button instances
            // from them.
            _definition.ViewItemToolbarPlugins.ForEach(plugin => plugin.Init());
            // This suppresses the finalizer of the options plugin that Init created, for the same
            // reason LoadOptions gives for its plugins.
            GC.SuppressFinalize(_definition.OptionsDialogPlugins[0]);
        }

        /// <summary>
        /// A plugin as a newly started host loads it, from an empty SEI map; its finalizer would save
        /// the shared options into a later test's store.
        /// </summary>
        private static BDewarping_OptionsDialogPlugin LoadOptions()
        {
            // Clearing the static map makes the constructor reload the SEI strings from the store.
            BDewarping_OptionsDialogPlugin._SeiMap = null;
            BDewarping_OptionsDialogPlugin plugin = new BDewarping_OptionsDialogPlugin();
            GC.SuppressFinalize(plugin);
            return plugin;
        }

        /// <summary>
        /// Picks the camera in setup, then shows the view item from a new manager that reloads it.
        /// </summary>
        private BDewarping_ViewItemUserControl ShowViewItem(Item camera)
        {
            ViewItemPlugin plugin = _definition.ViewItemPlugins[0];
            ((BDewarping_ViewItemManager)plugin.GenerateViewItemManager()).SelectCamera(camera);
            // A second manager that loads the saved properties shows that the selection persisted
            // beyond the manager that made it.
            ViewItemManager manager = plugin.GenerateViewItemManager();
            manager.LoadProperties(false);
            manager.PropertiesLoaded();
            BDewarping_ViewItemUserControl viewItem = (BDewarping_ViewItemUserControl)manager.GenerateViewItemUserControl();
            viewItem.Init();
            return viewItem;
        }

        private void Press(Type toolbarPlugin)
        {
            // Single throws unless exactly one toolbar plugin is of the given type. Each press
            // creates a new button instance, initialises it with no arguments, activates it and
            // closes it.
            ViewItemToolbarPluginInstance button = _definition.ViewItemToolbarPlugins.Single(toolbarPlugin.IsInstanceOfType).GenerateViewItemToolbarPluginInstance();
            button.Init(null, null);
            button.Activate();
            button.Close();
        }

        [Fact]
        public void InitHandsTheHostThePluginsAndPlacesTheButtonsOnTheViewItem()
        {
            Assert.IsType<BDewarping_ViewItemPlugin>(Assert.Single(_definition.ViewItemPlugins));
            Assert.IsType<BDewarping_OptionsDialogPlugin>(Assert.Single(_definition.OptionsDialogPlugins));
            // Presets comes first, so ThemeChangeSwapsTheButtonIcon can take index 0 as the
            // presets button.
            Assert.Equal(new[] { typeof(ToolbarPluginPresets), typeof(ToolbarPluginSnapshot) }, _definition.ViewItemToolbarPlugins.Select(plugin => plugin.GetType()));
            foreach (ViewItemToolbarPlugin plugin in _definition.ViewItemToolbarPlugins)
            {
                Assert.Equal(new[] { _definition.ViewItemPlugins[0].Id }, plugin.ViewItemToolbarPlaceDefinition.ViewItemIds);
                Assert.Equal(new[] { ClientControl.LiveBuildInWorkSpaceId, ClientControl.PlaybackBuildInWorkSpaceId }, plugin.ViewItemToolbarPlaceDefinition.WorkSpaceIds);
            }
        }

        /// <summary>
        /// 0x89 and 0xFF are the first bytes of the PNG signature and the JPEG start-of-image
        /// marker.
        /// </summary>
        [Theory]
        [InlineData(true, ".png", 0x89)]
        [InlineData(false, ".jpg", 0xFF)]
        public void SnapshotSavesTheShownImageInTheChosenFormat(bool usePNG, string extension, byte firstByte)
        {
            BDewarping_ViewItemUserControl viewItem = ShowViewItem(Configuration.Instance.AddCamera("Snap", new string[0]));
            BDewarping_OptionsDialogPlugin.SnapshotPath = _folder;
            BDewarping_OptionsDialogPlugin.UsePNG = usePNG;
            Press(typeof(ToolbarPluginSnapshot));
            viewItem.Close();

            // The snapshot name starts with the camera name, and exactly one such file must exist.
            string snapshot = Assert.Single(Directory.GetFiles(_folder, "Snap_*"));
            Assert.Equal(extension, Path.GetExtension(snapshot));
            Assert.Equal(firstByte, File.ReadAllBytes(snapshot)[0]);
        }

        [Fact]
        public void SnapshotIntoAMissingFolderSavesNothing()
        {
            BDewarping_ViewItemUserControl viewItem = ShowViewItem(Configuration.Instance.AddCamera("Lost", new string[0]));
            BDewarping_OptionsDialogPlugin.SnapshotPath = Path.Combine(_folder, "missing");
            BDewarping_OptionsDialogPlugin.DisableWarnings = true;
            Press(typeof(ToolbarPluginSnapshot));
            viewItem.Close();

            // A snapshot into a folder that does not exist must not create that folder.
            Assert.False(Directory.Exists(BDewarping_OptionsDialogPlugin.SnapshotPath));
        }

        [Fact]
        public void PresetMenuListsTheCameraPresetsAndGoesToTheChosenOne()
        {
            Item camera = Configuration.Instance.AddCamera("Dome", new[] { "Door", "Desk" });
            BDewarping_ViewItemUserControl viewItem = ShowViewItem(camera);
            Press(typeof(ToolbarPluginPresets));

            // The menu lists the presets in the camera's order, so index 1 below is "Desk".
            Assert.Equal(new[] { "Door", "Desk" }, viewItem._presetMenu.Items.Cast<System.Windows.Forms.ToolStripItem>().Select(item => item.Text));
            viewItem._presetMenu.Items[1].PerformClick();
            viewItem._presetMenu.Close();
            viewItem.Close();
            Assert.Equal("Desk", camera.CurrentPreset.Name);
        }

        [Fact]
        public void ThemeChangeSwapsTheButtonIcon()
        {
            ViewItemToolbarPluginInstance button = _definition.ViewItemToolbarPlugins[0].GenerateViewItemToolbarPluginInstance();
            button.Init(null, null);
            Assert.Same(WelriZa.Properties.Resources.PTZ, button.Icon);

            // The theme is switched to Light and the change indication is sent, so the button
            // reacts to the switch.
            ClientControl.Instance.Theme.ThemeType = ThemeType.Light;
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.ThemeChangedIndication));
            // The theme goes back to Dark without a message, which leaves later tests on the
            // default. The icon still shows PTZ_d, so only the message changes it.
            ClientControl.Instance.Theme.ThemeType = ThemeType.Dark;
            button.Close();
            Assert.Same(WelriZa.Properties.Resources.PTZ_d, button.Icon);
        }

        [Theory]
        [InlineData(false, true, true, false)]
        [InlineData(true, false, true, false)]
        public void OptionsSavedOnThePageComeBackAfterAReload(bool useGPU, bool usePNG, bool disableWarnings, bool useYUV)
        {
            BDewarping_OptionsDialogPlugin options = LoadOptions();
            BDewarping_OptionsUserControl page = (BDewarping_OptionsUserControl)options.GenerateUserControl();
            page.SnapshotPath = "/snapshots";
            page.UseGPU = useGPU;
            page.UsePNG = usePNG;
            page.DisableWarnings = disableWarnings;
            page.UseYUV = useYUV;
            // SaveChanges writes the page's values to the store before Close.
            options.SaveChanges();
            options.Close();

            // A fresh plugin reads the store again, and its page shows the reloaded values.
            page = (BDewarping_OptionsUserControl)LoadOptions().GenerateUserControl();
            Assert.Equal(new object[] { "/snapshots", useGPU, usePNG, disableWarnings, useYUV },
                new object[] { page.SnapshotPath, page.UseGPU, page.UsePNG, page.DisableWarnings, page.UseYUV });
        }

        [Fact]
        public void OptionsNeverSavedTakeTheirDefaultsAndUnreadableOnesTheirFallbacks()
        {
            LoadOptions();
            // With no saved file, GPU, PNG and scaling default to on, and warnings to off.
            Assert.True(BDewarping_OptionsDialogPlugin.UseGPU && BDewarping_OptionsDialogPlugin.UsePNG && BDewarping_OptionsDialogPlugin.ScaleDownImages);
            Assert.False(BDewarping_OptionsDialogPlugin.DisableWarnings);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), BDewarping_OptionsDialogPlugin.SnapshotPath);

            // Every value is unreadable. The expected fallbacks differ from the defaults: UsePNG
            // and ScaleDownImages end up false, while UseGPU stays true.
            File.WriteAllText(Path.Combine(_folder, "BDewarping_OptionsDialogPlugin.xml"),
                "<properties><property key='WelriZa.ODP.UseGPU' value='x'/><property key='WelriZa.ODP.Format' value='x'/>" +
                "<property key='WelriZa.ODP.DisableWarnings' value='x'/><property key='WelriZa.ODP.UseYUV' value='x'/></properties>");
            LoadOptions();
            Assert.True(BDewarping_OptionsDialogPlugin.UseGPU);
            Assert.False(BDewarping_OptionsDialogPlugin.UsePNG || BDewarping_OptionsDialogPlugin.DisableWarnings || BDewarping_OptionsDialogPlugin.ScaleDownImages);
        }

        [Fact]
        public void CameraSEIStringsComeBackAfterCloseAndAReload()
        {
            Guid camera = Guid.NewGuid();
            BDewarping_OptionsDialogPlugin options = LoadOptions();
            BDewarping_OptionsDialogPlugin.SetCameraSEI(camera, "first");
            // A second set for the same camera replaces the first string.
            BDewarping_OptionsDialogPlugin.SetCameraSEI(camera, "second");
            options.Close();

            // A second plugin in the same process reloads into the shared map, and the first one's
            // finalizer leaves the map to it.
            GC.SuppressFinalize(new BDewarping_OptionsDialogPlugin());
            // The first plugin's finalizer is run directly through reflection, so the test does
            // not depend on timing.
            typeof(BDewarping_OptionsDialogPlugin).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(options, null);
            Assert.Equal("second", BDewarping_OptionsDialogPlugin.GetCameraSEI(camera));

            // Reloading from an empty map returns "second", which shows the value reached the
            // store.
            LoadOptions();
            Assert.Equal("second", BDewarping_OptionsDialogPlugin.GetCameraSEI(camera));
            // A camera that was never set returns null rather than an empty string.
            Assert.Null(BDewarping_OptionsDialogPlugin.GetCameraSEI(Guid.NewGuid()));
        }

        [Fact]
        public void OfflineModeReadsTheOptionsThatTheExportWrote()
        {
            // The export folder sits next to the test binaries, not in the per-test folder.
            string data = AppDomain.CurrentDomain.BaseDirectory + "../Data";
            Directory.CreateDirectory(data);
            BDewarping_OptionsDialogPlugin.SnapshotPath = "/exported";
            Assert.True(_definition.IncludeInExport);
            _definition.GenerateExportManager(data).StartExport();
            Assert.True(File.Exists(Path.Combine(data, "BoschDeawarpingOptions.xml")));
            // Clearing the static value and deleting the configuration store leaves the export
            // file as the only source of "/exported".
            BDewarping_OptionsDialogPlugin.SnapshotPath = null;
            File.Delete(Path.Combine(_folder, "BDewarping_OptionsDialogPlugin.xml"));

            EnvironmentManager.Instance.SmartClientInOfflineMode = true;
            LoadOptions();
            // The folder is deleted before the assertion, so it is removed even if the assertion
            // fails.
            Directory.Delete(data, true);
            Assert.Equal("/exported", BDewarping_OptionsDialogPlugin.SnapshotPath);
        }
    }
}
