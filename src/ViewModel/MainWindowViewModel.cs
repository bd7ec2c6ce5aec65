/*
 * Drives the main window. It owns the EventAggregator, subscribes itself, and switches
 * CurrentContent whenever an AvailableViews message is published. The menu view is built once and
 * reused, while each module view is created fresh on every navigation, so module state does not
 * survive leaving it. It also holds the progress bar value, which SetIncrementValue and
 * IncrementProgressBar advance in equal integer steps.
 */
using Genassemblage.Enum;
using Genassemblage.StaticResources;
using Genassemblage.View;
using System;
using System.Windows;

namespace Genassemblage.ViewModel
{
    public class MainWindowViewModel : ViewBaseModel, IListen<AvailableViews>
    {
        private EventAggregator _eventAggregator;
        private ChooseModuleView _chooseModuleView;

        private int _incrementValue; 

        #region Binded to properties
        private bool _isNotInProgress;
        public bool IsNotInProgress
        {
            get => _isNotInProgress;
            set
            {
                _isNotInProgress = value;
                OnPropertyChanged(nameof(IsNotInProgress));
            }
        }

        private object _currentContent;
        public object CurrentContent
        {
            get => _currentContent;
            set
            {
                _currentContent = value;
                OnPropertyChanged(nameof(CurrentContent));
            }
        }

        private int _progressBarValue;
        public int ProgressBarValue
        {
            get => _progressBarValue;
            set
            {
                _progressBarValue = value;
                OnPropertyChanged(nameof(ProgressBarValue));
            }
        }

        private Visibility _backButtonVisibility;
        public Visibility BackButtonVisibility
        {
            get => _backButtonVisibility;
            set
            {
                _backButtonVisibility = value;
                OnPropertyChanged(nameof(BackButtonVisibility));
            }
        }
        #endregion
        public MainWindowViewModel()
        {
            IsNotInProgress = true;
            ProgressBarValue = 0;

            _eventAggregator = new EventAggregator();
            // Subscribing before the menu view and the back command exist means any message they
            // publish reaches Handle.
            _eventAggregator.Subscribe(this);

            _chooseModuleView = new ChooseModuleView(_eventAggregator);
            // The window starts on the menu with the back button hidden.
            CurrentContent = _chooseModuleView;
            BackButtonVisibility = Visibility.Hidden;

            // The back command publishes Menu through the same aggregator, so Handle runs on this
            // instance and restores the menu.
            _ChooseModuleCommand = new ChooseModuleCommand((view) => _eventAggregator.Publish(view), AvailableViews.Menu);
        }
        public ChooseModuleCommand _ChooseModuleCommand { get; set; }
        public void Handle(AvailableViews obj)
        {
            // Shown before the checks; only the Menu branch hides it again, and an unmatched value
            // leaves the content unchanged but the button visible.
            BackButtonVisibility = Visibility.Visible;
            if (obj == AvailableViews.ArlequineFileConversionView)
            {
                CurrentContent = new ArlequineFileConversionView();
            }
            else if (obj == AvailableViews.BestBreedingPairView)
            {
                CurrentContent = new BestBreedingPairView();
            }
            else if (obj == AvailableViews.GenetcVariationManagementInGametBankView)
            {
                CurrentContent = new GenetcVariationManagementInGametBankView();
            }
            else if (obj == AvailableViews.SelectIndividualsInGroupSpawningView)
            {
                CurrentContent = new SelectIndividualsInGroupSpawningView();
            }
            else if (obj == AvailableViews.Menu)
            {
                CurrentContent = _chooseModuleView;
                BackButtonVisibility = Visibility.Hidden;
            }

        }

        public void SetIncrementValue(int incrementValue)
        {
            // Integer division: with 3 steps each call adds 33, so the bar ends at 99; with more
            // than 100 steps each call adds 0.
            _incrementValue = (100 / incrementValue);
        }
        public void IncrementProgressBar()
        {
            ProgressBarValue += _incrementValue;
        }

        public void ClearProgressBar()
        {
            ProgressBarValue = 0;
        }
    }
}
