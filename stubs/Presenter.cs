// Stand-in for the host's presenter base and its HMI messages: links from control ids to model
// attributes, called back when an attribute changes, and the HMI events sent to the panel.
// Plain replacement written for this plug-in; it is not the host's own code.
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// A message to a panel.
    /// </summary>
    public class UiEventMessage
    {
        public UiEventMessage(string panelId)
        {
            PanelId = panelId;
        }

        public string PanelId { get; }
    }

    /// <summary>
    /// An information for a panel: an id and a value.
    /// </summary>
    public class EventInfo : UiEventMessage
    {
        public EventInfo(string panelId) : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }
}

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// A panel's presenter: linked model data in, HMI events out.
    /// </summary>
    public abstract class UIBusinessPresenter
    {
        private readonly Dictionary<string, KeyValuePair<IAttribute, AttributeValueChangedEventHandler>> links =
            new Dictionary<string, KeyValuePair<IAttribute, AttributeValueChangedEventHandler>>();

        protected UIBusinessPresenter(IKernel kernel, string panelId)
        {
            Kernel = kernel;
            PanelId = panelId;
        }

        public IKernel Kernel { get; }

        public string PanelId { get; }

        /// <summary>
        /// The HMI events sent, in order.
        /// </summary>
        public List<UiEventMessage> HMIEvents { get; } = new List<UiEventMessage>();

        /// <summary>
        /// The linked control ids.
        /// </summary>
        public ICollection<string> LinkIds
        {
            get { return links.Keys; }
        }

        /// <summary>
        /// Links id to the attribute at "PMId|Path": a change of it calls NotificationLinkedDataHasChanged(id, value).
        /// </summary>
        public void RegisterLink(string id, string target)
        {
            int separator = target.IndexOf('|');
            IAttribute attribute = Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(target.Substring(0, separator))?.GetAttribute(target.Substring(separator + 1));
            if (attribute != null)
            {
                UnRegisterLink(id);
                AttributeValueChangedEventHandler handler = (sender, changed) => NotificationLinkedDataHasChanged(id, changed.AsObject());
                attribute.ValueChanged += handler;
                links[id] = new KeyValuePair<IAttribute, AttributeValueChangedEventHandler>(attribute, handler);
            }
        }

        public void UnRegisterLink(string id)
        {
            KeyValuePair<IAttribute, AttributeValueChangedEventHandler> link;
            if (links.TryGetValue(id, out link))
            {
                link.Key.ValueChanged -= link.Value;
                links.Remove(id);
            }
        }

        public abstract void NotificationLinkedDataHasChanged(object objectId, object newValue);

        public void NotifyHMIEventOccured(UiEventMessage[] messages)
        {
            HMIEvents.AddRange(messages);
        }
    }
}
