/*
 * Holds a player's profile, money, kill and death counts, item storage, bays, tournament list and
 * a map from names to long values, with get and set accessors for that map and a one-line text
 * dump built with Model's helpers.
 */
using System.Collections.Generic;

using UnityEngine;

namespace WelteVia
{
	public class PlayerModel
	{
		public string handle=null;
		public string email=null;
		public bool subscribed=false;
		public string firstName=null;
		public string lastName=null;
		public long money=0;
		
		public long kills=0;
		public long deaths=0;
		
		public BoxItemModel[] itemBoxes=null;
		/// <summary>
		/// The item bank starts as one row of ITEM_BANK_SIZE (100) empty slots.
		/// </summary>
		public StackItemModel[,] items=new 	StackItemModel[1,ITEM_BANK_SIZE];
		public BayModel[] bays=new BayModel[0];
		public List<string> tournaments = new List<string>();
		public Dictionary<string,long> values = new Dictionary<string,long>();
		
		/// <summary>
		/// A missing name reads as 0, so an unset entry and one stored as 0 look the same to
		/// callers.
		/// </summary>
		public long GetLong(string name)
		{
			if (values.ContainsKey(name))
				return values[name];
			
			return 0;
		}
		/// <summary>
		/// Removing any existing entry first keeps Add from throwing on a duplicate key, so this
		/// call inserts or overwrites.
		/// </summary>
		public void SetLong(string name, long value)
		{
			if (values.ContainsKey(name))
				values.Remove(name);
			
			values.Add(name,value);
		}

		private const int ITEM_BANK_SIZE = 100;
		
		public override string ToString()
		{
			return string.Format("[PlayerModel: handle={0}, email={1}, subscribed={2}, firstName={3}, lastName={4}, money={5}, items={6}, itemBoxes={7}, bays={8}, values={9}, tournaments={10}]", this.handle, this.email, this.subscribed, this.firstName, this.lastName, money,items,Model.ToString((object[])itemBoxes),Model.ToString((object[])bays),Model.ToString(values),Model.ToString(tournaments));
		}
	}
}
