/*
 * Extends IId with a category string and a flag saying whether the id is bound.
 */
using System;

namespace Shared.Core.Common
{
    public interface IIdCat : IId
    {
        String Category { get; }

        Boolean IsBound { get; }
    }
}
