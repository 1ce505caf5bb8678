/*
 * Declares one operation that shows a configurator through a view manager.
 */
using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces;

public interface IViewService
{
    void ShowSailPlayConfigurator(IViewManager viewManager);
}
