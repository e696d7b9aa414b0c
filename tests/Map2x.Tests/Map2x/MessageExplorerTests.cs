/*
 * Drives the message explorer view model through its commands and through event-aggregator
 * messages, then checks the project view model, the project model behind it and the events that
 * were published. Each test gets a new project view model "P" over a temporary folder, an explorer
 * bound to it through ProjectVM, and a Recorder subscribed to the same aggregator, so every
 * message the explorer publishes can be inspected afterwards. The class joins the configuration
 * collection because its constructor touches the shared configuration singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using J2735;
using Map2x.EventMessages;
using Map2x.ViewModels;
using Xunit;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// The message explorer's jobs, called as its buttons and the Ctrl+M/T/Y shortcuts call them.
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class MessageExplorerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "map2x-" + Guid.NewGuid().ToString("N"));
        private readonly EventAggregator events = new EventAggregator();
        private readonly Recorder recorder = new Recorder();
        private readonly ProjectViewModel project;
        private readonly MessageExplorerViewModel explorer;

        public MessageExplorerTests()
        {
            // As LoadUserConfigData leaves it at start.
            ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations ??= new List<RecentProjectLocation>();
            project = new ProjectViewModel(events, null) { ProjectName = "P", Location = folder };
            explorer = new MessageExplorerViewModel(events) { ProjectVM = project };
            // The recorder is subscribed after the explorer is built, so it holds only the
            // messages published by the steps of a test.
            events.Subscribe(recorder);
        }

        public void Dispose()
        {
            // The constructor never creates the folder, so it is deleted only if something under
            // test wrote into it.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void AddsAndRemovesMessages()
        {
            // One command creates both the message view model and its model, selects the new
            // message and publishes the selection and the project update; the asserts below check
            // all four.
            explorer.AddMessageCommand.Execute(null);

            var message = Assert.Single(project.MessageViewModels);
            Assert.Same(message.GetMessageModel(), Assert.Single(project.ProjectModel.MessageModels));
            Assert.Same(message, explorer.SelectedMessage);
            Assert.Contains(recorder.Messages.OfType<SelectObjectEventMessage>(), m => m.SelectedObject == message);
            Assert.Contains(recorder.Messages.OfType<UpdateProjectModelEventMessage>(), m => m.Sender == explorer);

            explorer.RemoveMessageCommand.Execute(null);

            Assert.Empty(project.MessageViewModels);
            Assert.Empty(project.ProjectModel.MessageModels);
        }

        [Fact]
        public void AddsTopologiesWithFreeIdsAndRemovesThem()
        {
            explorer.AddMessageCommand.Execute(null);
            explorer.AddIntersectionCommand.Execute(null);
            explorer.AddRoadSegmentCommand.Execute(null);

            var message = explorer.SelectedMessage;
            // Ids are numbered across both kinds of topology: the intersection gets 1 and the road
            // segment 2.
            Assert.Equal(new ushort[] { 1, 2 }, message.TopologyViewModels.Select(t => t.Id));
            Assert.IsType<IntersectionGeometry>(message.TopologyViewModels[0].Topology);
            Assert.Equal(project.Region, message.TopologyViewModels[0].Region);
            Assert.Equal(project.CountryCode, message.TopologyViewModels[0].CountryCode);
            // The topology added last becomes the selected one.
            Assert.IsType<RoadSegment>(explorer.SelectedTopology.Topology);
            Assert.Equal(2, message.GetMessageModel().Topologies.Count);

            // This removes the selected topology, here the road segment, from both the model and
            // the view models.
            explorer.RemoveTopologyCommand.Execute(null);

            Assert.IsType<IntersectionGeometry>(Assert.Single(message.GetMessageModel().Topologies));
            Assert.Single(message.TopologyViewModels);
        }

        [Fact]
        public void ShortcutsSelectTheMessageAndTopologyAndOpenTheEditor()
        {
            explorer.AddMessageCommand.Execute(null);
            explorer.AddIntersectionCommand.Execute(null);
            // With the selection cleared, only the Ctrl+M message itself can select the first
            // message again.
            explorer.SelectedMessage = null;

            events.PublishOnUIThread(new SelectMessageEventMessage());
            Assert.Same(project.MessageViewModels[0], explorer.SelectedMessage);

            // With a message selected, the intersection shortcut selects its first topology.
            events.PublishOnUIThread(new SelectIntersectionByShortKeyEventMessage());
            var topology = explorer.SelectedMessage.TopologyViewModels[0];
            Assert.Same(topology, explorer.SelectedTopology);

            events.PublishOnUIThread(new OpenSelectedIntersectionEventMessage());
            // Single: opening publishes exactly one editor request, and it carries the selected
            // topology.
            Assert.Same(topology, recorder.Messages.OfType<OpenTopologyEditorEventMessage>().Single().TopologyVM);
        }

        /// <summary>
        /// Handles every message type through IHandle&lt;object&gt; and keeps the messages in the
        /// order they were published.
        /// </summary>
        private class Recorder : IHandle<object>
        {
            public List<object> Messages { get; } = new List<object>();

            public void Handle(object message)
            {
                Messages.Add(message);
            }
        }
    }
}
