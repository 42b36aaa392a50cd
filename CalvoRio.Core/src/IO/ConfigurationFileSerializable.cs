/*
 * Marker attribute with no members, so it carries no data of its own.
 */
using System;

namespace CalvoRio.Core.IO
{
    public sealed class ConfigurationFileSerializable : Attribute
    {
    }
}
