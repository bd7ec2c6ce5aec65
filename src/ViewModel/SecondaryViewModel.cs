/*
 * Base for view models that know their own view type and can publish it. Signal sends ViewType
 * through the aggregator when one is present, and Handle ignores incoming AvailableViews messages.
 */
using Genassemblage.Enum;

namespace Genassemblage.ViewModel
{
    public class SecondaryViewModel : ViewBaseModel, IListen<AvailableViews>
    {
        protected EventAggregator EventAggregator { get; }
        protected AvailableViews ViewType;

        public SecondaryViewModel(EventAggregator eventAggregator, AvailableViews viewType)
        {
            ViewType = viewType;
            EventAggregator = eventAggregator;
        }
        public void Handle(AvailableViews obj)
        {
        }

        public void Signal()
        {
            if (EventAggregator is not null)
            {
                EventAggregator.Publish(ViewType);
            }
        }
    }
}
