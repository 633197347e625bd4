using System;

namespace Shared.Core.Common
{
    /// <summary>
    /// Identity contract: an object that is known by its id.
    /// </summary>
    public interface IId
    {
        String Id { get; }
    }
}
