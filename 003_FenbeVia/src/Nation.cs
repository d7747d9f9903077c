/*
 * Defines two plain classes of identical shape, each pairing a string name with a
 * service-reference LangType value.
 */
using System;
using FenbeVia.ServiceReference;

namespace FenbeVia
{
    public class Nation
    {
        public string Name { get; set; }
        public FenbeVia.ServiceReference.LangType Lan { get; set; }
    }

    public class NationLan
    {
        public String Name { get; set; }

        public LangType Lan { get; set; }
    }
}
