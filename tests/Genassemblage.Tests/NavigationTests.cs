/*
 * Checks that ChooseModuleViewModel's menu commands publish AvailableViews messages through the
 * EventAggregator it is given to a subscribed listener.
 */
using System.Collections.Generic;
using Genassemblage.Enum;
using Genassemblage.ViewModel;
using Xunit;

namespace Genassemblage.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Records each message in the order handled, so the assertion checks both which views were
        /// sent and their order.
        /// </summary>
        private class Listener : IListen<AvailableViews>
        {
            public List<AvailableViews> Received { get; } = new List<AvailableViews>();

            public void Handle(AvailableViews obj) => Received.Add(obj);
        }

        // MainWindowViewModel, the program's listener, builds WPF views, so a listener of the
        // same message type stands in for it.
        [Fact]
        public void MenuCommandsPublishTheirModuleToListenersOfViews()
        {
            var eventAggregator = new EventAggregator();
            var listener = new Listener();
            eventAggregator.Subscribe(listener);
            var menu = new ChooseModuleViewModel(eventAggregator);

            menu._OpenModule1Command.Execute(null);
            menu._OpenModule4Command.Execute(null);

            // Exactly two entries are expected, so each Execute publishes one message: module 1
            // maps to BestBreedingPairView and module 4 to ArlequineFileConversionView.
            Assert.Equal(new[] { AvailableViews.BestBreedingPairView, AvailableViews.ArlequineFileConversionView }, listener.Received);
        }
    }
}
