/*
 * Generic event args that carry one read-only value; the constructor and getter are internal, so
 * only this assembly creates or reads it.
 */
using System;

namespace Troubleshooter.LogonProcess.Events
{
    public class LogonStatusEventArgs<T> : EventArgs
    {
        readonly T _value;

        internal LogonStatusEventArgs(T value)
        {
            this._value = value;
        }

        internal T Value
        {
            get
            {
                return _value;
            }
        }
    }
}
