/*
 * Checks two parts of Common.ViewModels. A BaseViewModel subclass declares only a command property
 * and a private execute/can-execute pair, and the test expects the base class to provide a working
 * command that respects the guard. InfoListViewModel is expected to collect published info
 * messages in order and to empty its list on a clear message.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using Common.EventMessages;
using Common.ViewModels;
using Xunit;

namespace Map2x.Tests.Common
{
    public class ViewModelTests
    {
        private class CountingViewModel : BaseViewModel
        {
            public CountingViewModel() : base(new EventAggregator()) { }

            /// <summary>
            /// Never assigned in this class; the test expects the base class to fill it so that it
            /// runs ExecuteCount and asks CanExecuteCount.
            /// </summary>
            public ICommand CountCommand { get; private set; }

            public int Count { get; private set; }

            public bool Enabled { get; set; } = true;

            private void ExecuteCount() => Count++;

            private bool CanExecuteCount() => Enabled;
        }

        [Fact]
        public void CommandRunsItsExecuteMethodAndObeysCanExecute()
        {
            var vm = new CountingViewModel();
            var changed = 0;
            vm.CountCommand.CanExecuteChanged += (s, e) => changed++;

            vm.CountCommand.Execute(null);
            Assert.Equal(1, vm.Count);

            vm.Enabled = false;
            // Enabled's setter raises no notification, so it is raised by hand; the test expects
            // this to fire CanExecuteChanged.
            vm.NotifyOfPropertyChange(nameof(vm.Enabled));
            Assert.True(changed > 0);
            Assert.False(vm.CountCommand.CanExecute(null));
            // Executing while the guard is false must leave Count at 1.
            vm.CountCommand.Execute(null);
            Assert.Equal(1, vm.Count);
        }

        [Fact]
        public void InfoListCollectsAndClearsMessages()
        {
            var events = new EventAggregator();
            var infoList = new InfoListViewModel(events);

            events.PublishOnUIThread(new InfoEventMessage(DateTime.Now, InfoLevelEnum.ERROR, "Message_1", "broken", InfoTypeEnum.LANE_ID_DUPLICATED));
            // No title and no info type.
            events.PublishOnUIThread(new InfoEventMessage(DateTime.Now, InfoLevelEnum.INFO, null, "saved"));
            Assert.Equal(new[] { "broken", "saved" }, new[] { infoList.Infos[0].Message, infoList.Infos[1].Message });

            events.PublishOnUIThread(new ClearInfoEventMessage());
            Assert.Empty(infoList.Infos);
        }
    }
}
