/*
 * Reports progress as a number, as a string, or as both together in a named tuple.
 */
using System;

namespace Shared.Core.Common
{
    public interface ITimeRemainingInfo
    {
        (Double Value, String State) GetProgress();

        Double GetProgressValue();

        String GetProgressString();
    }
}
