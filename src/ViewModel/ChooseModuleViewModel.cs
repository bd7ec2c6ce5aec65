/*
 * Backs the module menu. The constructor builds four commands, each carrying a different target
 * view, and all of them call Signal, which publishes that view through the shared EventAggregator.
 * Any subscriber implementing IListen<AvailableViews>, such as MainWindowViewModel, then swaps the
 * displayed content. The base class is given AvailableViews.Menu as this view model's own type.
 */
using Genassemblage.Enum;

namespace Genassemblage.ViewModel
{
    public class ChooseModuleViewModel : SecondaryViewModel
    {
        private EventAggregator _eventAggregator;
        public ChooseModuleViewModel(EventAggregator eventAggregator) : base(eventAggregator, AvailableViews.Menu)
        {
            _eventAggregator = eventAggregator;
            _OpenModule1Command = new ChooseModuleCommand(Signal, AvailableViews.BestBreedingPairView);
            _OpenModule2Command = new ChooseModuleCommand(Signal, AvailableViews.SelectIndividualsInGroupSpawningView);
            _OpenModule3Command = new ChooseModuleCommand(Signal, AvailableViews.GenetcVariationManagementInGametBankView);
            _OpenModule4Command = new ChooseModuleCommand(Signal, AvailableViews.ArlequineFileConversionView);
        }

        public ChooseModuleCommand _OpenModule1Command { get; set; }
        public ChooseModuleCommand _OpenModule2Command { get; set; }
        public ChooseModuleCommand _OpenModule3Command { get; set; }
        public ChooseModuleCommand _OpenModule4Command { get; set; }

        public void Signal(AvailableViews view)
        {
            if (_eventAggregator is not null)
            {
                _eventAggregator.Publish(view);
            }
        }
    }
}
