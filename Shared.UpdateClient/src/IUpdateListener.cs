using System;
using Shared.UpdateClient.XML.CompactUpdateRespons;

namespace Shared.UpdateClient
{
	/// <summary>
	/// Told how an update request ended.
	/// </summary>
	public interface IUpdateListener
	{
		void OnUpdateRequestFailed(Exception e);
		void OnUpdateRequestSucceeded(CompactUpdateResponse response);
	}
}
