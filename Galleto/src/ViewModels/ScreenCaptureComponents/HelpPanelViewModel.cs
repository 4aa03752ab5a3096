using System;
using System.Windows.Controls;

namespace Galleto.ViewModels.ScreenCaptureComponents
{
    /// <summary>
    /// The hint shown when a selection starts, while the Interface settings ask for hints.
    /// </summary>
    public class HelpPanelViewModel : ElementViewModel<Border>, IDisposable
    {
        public void Dispose()
        {
            Instance = null;
        }
    }
}
