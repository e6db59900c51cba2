/*
 * Event data carrying a wireless hardware switch state; the enum's zero value is Unknown, so args
 * whose State is never set read as Unknown.
 */
using System;
using NetworkDiagnosticsAPI.CrossProcessCommunication;

namespace NetworkDiagnosticsAPI.Entities
{
    public class WHSwitchStateArgs : EventArgs
    {
        WHSwitchState _state;
        public WHSwitchState State
        {
            get { return _state; }
            set { _state = value; }
        }
    }

    public enum WHSwitchState
    {
        WHSwitchStateUnknown = 0,
        WHSwitchStateOn = 1,
        WHSwitchStateOff = 2,

    }

}
