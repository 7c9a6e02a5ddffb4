using System;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace WelriZa.Client
{
    /// <summary>
    /// Defines a ViewItemPlugin for the SDK project
    /// </summary>
    public class BDewarping_ViewItemPlugin : ViewItemPlugin
    {
        /// <summary>
        /// Initialize the BDewarping_ViewItemPlugin ViewItemPlugin
        /// </summary>
        public override void Init()
        {
            // The result of this check is not used, so the call has no effect beyond evaluating
            // Contains.
            EnvironmentManager.Instance.EnvironmentProduct.Contains("Client10.1a");
        }

        /// <summary>
        /// Clean up the BDewarping_ViewItemPlugin ViewItemPlugin when it is no longer needed
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Property necessary for display 
        /// </summary>
        public override System.Guid Id
        {
            // This Id must match the one the toolbar plugins list, or their buttons will not
            // appear on this view item.
            get { return BDewarping_Definition.WelriZaViewItemPlugin; }
        }

        /// <summary>
        /// Property necessary for display 
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return BDewarping_Definition.TreeNodeImage; }
        }

        /// <summary>
        /// Property necessary for display 
        /// </summary>
        public override string Name
        {
            get { return "WelriZa"; }
        }

        /// <summary>
        /// This is the function which will actually generate the view item manager
        /// </summary>
        /// <returns>BDewarping_ViewItemManager</returns>
        public override ViewItemManager GenerateViewItemManager()
        {
            return new BDewarping_ViewItemManager();
        }
    }
}
