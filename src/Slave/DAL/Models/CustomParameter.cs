/*
 * One global setting row keyed by its CustomParameterType byte. Value and ChangedAt are settable
 * so an existing row can be updated in place.
 */
using System;

namespace Sellerix.Probability.DAL.Models
{
    public class CustomParameter
    {
        public CustomParameter(byte type, string value, DateTime changedAt)
        {
            Type = type;
            Value = value;
            ChangedAt = changedAt;
        }

        public byte Type { get; private set; }

        public string Value { get; set; }

        public DateTime ChangedAt { get; set; }
    }
}
