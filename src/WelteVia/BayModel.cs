/*
 * Describes one ship loadout by item key strings: weapons, engine, shield, reactor and hull, each
 * with its boosters, plus paint and decal placements.
 */
namespace WelteVia
{
	public class BayModel
	{
		public string[] weapons;
		/// <summary>
		/// A rectangular 2-D array, so every row holds the same number of booster entries.
		/// </summary>
		public string[,] weaponBoosters;
		public string engine;
		public string[] engineBoosters;
		public string shield;
		public string[] shieldBoosters;
		public string reactor;
		public string[] reactorBoosters;
		public string hull;
		public string[] hullBoosters;
		public string[] paint;
		public DecalPlacementModel[] decals;
		
		public override string ToString ()
		{
			return string.Format ("[BayModel: weapons={0}, weaponBoosters={1}, engine={2}, engineBoosters={3}, shield={4}, shieldBoosters={5}, reactor={6}, reactorBoosters={7}, hull={8}, hullBoosters={9}, paint={10}, decals={11}]", Model.ToString(weapons), Model.ToString(weaponBoosters), engine, Model.ToString(engineBoosters), shield, Model.ToString(shieldBoosters), reactor, Model.ToString(reactorBoosters), hull, Model.ToString(hullBoosters), Model.ToString(paint), Model.ToString(decals));
		}
	}
}
