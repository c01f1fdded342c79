// Stands in for the smartHMI SDK's userkey bars (BelneVel.Common.ApplicationServices.UserkeyBar and
// .GlobalState); it is not the real SDK. The smartHMI draws the keys; here a key keeps its layout.
using System;
using System.Collections.Generic;
using BelneVel.Common.ApplicationServices.GlobalState;
using BelneVel.Common.ApplicationServices.UserkeyBar.Implementation;

namespace BelneVel.Common.ApplicationServices.UserkeyBar
{
    /// <summary>
    /// Hands the smartHMI the userkey bars of a plug-in.
    /// </summary>
    public interface IUserkeyBarRepository
    {
        /// <summary>
        /// Gets all bars.
        /// </summary>
        IEnumerable<IUserkeyBar> UserkeyBarCollection { get; }

        /// <summary>
        /// Gets the bar with the given id.
        /// </summary>
        bool TryGetUserkeyBar(string barID, out IUserkeyBar userKeyBar);
    }

    /// <summary>
    /// A bar of userkeys.
    /// </summary>
    public interface IUserkeyBar
    {
        /// <summary>
        /// Gets the id of the bar.
        /// </summary>
        string BarID { get; }

        /// <summary>
        /// Gets the id of the bar's owner.
        /// </summary>
        string OwnerID { get; }

        /// <summary>
        /// Gets the number of keys.
        /// </summary>
        int NumUserkeys { get; }

        /// <summary>
        /// Gets the keys by position.
        /// </summary>
        IList<IUserkey> Userkeys { get; }

        /// <summary>
        /// Gets or sets what the smartHMI calls when a key of the bar goes down or up.
        /// </summary>
        Action<KeyEventArgs> KeyEvent { get; set; }

        /// <summary>
        /// Gets or sets what gives the text shown before a critical key acts.
        /// </summary>
        Func<KeyEventArgs, string> CriticalKeyInformationCallback { get; set; }
    }

    /// <summary>
    /// A userkey.
    /// </summary>
    public interface IUserkey
    {
        /// <summary>
        /// Gets the id of the key.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets the layout of the key.
        /// </summary>
        LayoutedArea View { get; }

        /// <summary>
        /// Gets when the key can be used.
        /// </summary>
        ActivationConditions ActivationConditions { get; }
    }

    /// <summary>
    /// When a key can be used: the user's right and the controller's states.
    /// </summary>
    public class ActivationConditions
    {
        /// <summary>
        /// Gets or sets the right the user needs.
        /// </summary>
        public string RequiredRight { get; set; }

        /// <summary>
        /// Gets the states the controller must be in.
        /// </summary>
        public IList<StateCondition> StateConditions { get; } = new List<StateCondition>();
    }

    /// <summary>
    /// The smartHMI's service for userkey bars.
    /// </summary>
    public interface IUserkeyBarProvider
    {
        /// <summary>
        /// Shows a tooltip on the key.
        /// </summary>
        void ShowToolTip(IUserkey key, string text);
    }

    /// <summary>
    /// A key going down or up.
    /// </summary>
    public class KeyEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyEventArgs"/> class.
        /// </summary>
        public KeyEventArgs(IUserkey key, bool isDown)
        {
            Key = key;
            IsDown = isDown;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public IUserkey Key { get; }

        /// <summary>
        /// Gets whether the key went down.
        /// </summary>
        public bool IsDown { get; }
    }

    /// <summary>
    /// The places on a key.
    /// </summary>
    public enum LayoutPosition
    {
        Image,
        LedTopRight
    }

    /// <summary>
    /// The colours of a key's LED.
    /// </summary>
    public enum LedType
    {
        Off,
        Orange
    }

    /// <summary>
    /// The sizes of a key's LED.
    /// </summary>
    public enum LedSize
    {
        Large
    }
}

namespace BelneVel.Common.ApplicationServices.UserkeyBar.Implementation
{
    /// <summary>
    /// The layout of a key: its images and LEDs by position.
    /// </summary>
    public class LayoutedArea
    {
        /// <summary>
        /// Gets the images by position.
        /// </summary>
        public IDictionary<LayoutPosition, Uri> Images { get; } = new Dictionary<LayoutPosition, Uri>();

        /// <summary>
        /// Gets the LEDs by position.
        /// </summary>
        public IDictionary<LayoutPosition, (LedType Type, LedSize Size)> Leds { get; } = new Dictionary<LayoutPosition, (LedType, LedSize)>();

        /// <summary>
        /// Sets the image at the position.
        /// </summary>
        public void SetImage(LayoutPosition position, Uri image)
        {
            Images[position] = image;
        }

        /// <summary>
        /// Sets the LED at the position.
        /// </summary>
        public void SetLed(LayoutPosition position, LedType type, LedSize size)
        {
            Leds[position] = (type, size);
        }
    }

    /// <summary>
    /// A userkey; keys are equal when their IDs are.
    /// </summary>
    public class Userkey : IUserkey
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Userkey"/> class.
        /// </summary>
        public Userkey(string id, LayoutedArea view)
        {
            ID = id;
            View = view;
        }

        /// <summary>
        /// Gets the id of the key.
        /// </summary>
        public string ID { get; }

        /// <summary>
        /// Gets the layout of the key.
        /// </summary>
        public LayoutedArea View { get; }

        /// <summary>
        /// Gets when the key can be used.
        /// </summary>
        public ActivationConditions ActivationConditions { get; } = new ActivationConditions();

        /// <summary>
        /// Tells whether the other is a key with the same ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IUserkey key && key.ID == ID;
        }

        /// <summary>
        /// Gets the hash code of the ID.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }

    /// <summary>
    /// Makes the keys of userkey bars.
    /// </summary>
    public static class UserkeybarManager
    {
        /// <summary>
        /// Makes a key and places it in the bar's keys at its position.
        /// </summary>
        public static IUserkey CreateKey(string id, bool isToggle, int position, LayoutedArea view, IUserkeyBar bar)
        {
            var key = new Userkey(id, view);
            bar.Userkeys.Insert(Math.Min(position, bar.Userkeys.Count), key);
            return key;
        }
    }
}

namespace BelneVel.Common.ApplicationServices.GlobalState
{
    /// <summary>
    /// A state of the controller, matched by a regular expression.
    /// </summary>
    public class StateCondition
    {
        /// <summary>
        /// Gets or sets the name of the state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the pattern its value must match.
        /// </summary>
        public string Result { get; set; }
    }
}
