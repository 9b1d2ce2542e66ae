/*
 * A plugin exposes its callback holder and can be shown as a dialog over an owner window.
 */
using System.Windows.Forms;

namespace interop
{
    public interface ICANopenPlugins
    {
        CallBackPluginWorker InstanceCallBackPluginWorker { get; }
        DialogResult ShowDialog(IWin32Window owner);
    }
}
