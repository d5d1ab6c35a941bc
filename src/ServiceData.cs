/*
 * A value and display label pair, marked serializable for runtime serialization.
 */
using System;

namespace EllaBex
{
    [Serializable]
    public class ServiceData
    {
        public string Value { get; set; }

        public string Label { get; set; }
    }
}
