/*
 * A process-wide cache of item definitions keyed by string. Get hands back a holder at once and
 * asks the lobby server for the data when the key is missing, and Recieve fills that holder when
 * the reply arrives. Callers keep the holder and read its data once it is no longer null.
 */
using System.Collections.Generic;
using UnityEngine;
using uLobby;

namespace WelteVia
{
	/// <summary>
	/// Data stays null until Recieve runs for this key.
	/// </summary>
	public class DataItemHolder
	{
		public string key;
		public ItemModel data;

	}

	public class DataItemManager
	{
		private static Dictionary<string, DataItemHolder> dataItems = new Dictionary<string, DataItemHolder>();

		public static int dataRequestsOutstanding=0;

		public static DataItemHolder Get (string key)
		{
			// A cached holder is returned even when its data has not arrived, so no second request
			// is sent.
			if (dataItems.ContainsKey (key)) {
				return dataItems [key];
			}
			return GetAgain(key);
		}
		
		/// <summary>
		/// Always sends a request, even for a cached key, but raises the count only when it creates
		/// the holder.
		/// </summary>
		public static DataItemHolder GetAgain (string key)
		{
			DataItemHolder item; 
			if (!dataItems.ContainsKey (key)) {
				item = new DataItemHolder();
				item.key = key;
				dataItems.Add(key, item);
				dataRequestsOutstanding++;
			} else {
				item = dataItems [key];
			}
			Lobby.RPC ("GetDataItem", Lobby.lobby, key);
			return item;
		}
		
		public static void Recieve (string key, ItemModel item)
		{
			DataItemHolder itemHolder; 
			if (dataItems.ContainsKey (key)) {
				// Lowers the count for the first reply to a key, as GetAgain counts each key once; a
				// key that was never requested is stored without changing the count.
				itemHolder = dataItems [key];
				if (itemHolder.data == null)
					dataRequestsOutstanding--;
			} else {
				itemHolder = new DataItemHolder();
				itemHolder.key = key;
				dataItems.Add(key, itemHolder);
			}
			// Sets the data in place, so holders already handed out see the new item.
			itemHolder.data = item;
		}
	}
}
