/*
 * Data holder that adds prefab names, weapon type, booster limit and firing stats such as damage,
 * fire rate and clip size to the inherited ItemModel fields, and its ToString prints all of them
 * on one line.
 */
namespace WelteVia
{
    public class ItemWeaponModel : ItemModel
    {
        public string prefabName;
        public byte maxBoosters;
        public string weaponType;
        public string projectilePrefabName;
        public string flarePrefabName;
        public string hitPrefabPrefabName;
        public float powerConsumption;
        public float damage;
        public float accuracy;
        public float fireRate;
        public float velocity;
        public float maxCharge;
        public int clipSize;
        public float clipReloadTime;

        public ItemWeaponModel()
        {
        }

        public override string ToString()
        {
            // The order in this format string differs from the field declaration order, and
            // powerConsumption appears under the label effeciency, so search by position in the
            // argument list rather than by label.
            return string.Format("[ItemWeaponModel:  name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, prefabName={7}, flarePrefabName={8}, hitPrefabPrefabName={9}, maxBoosters={10}, weaponType={11}, projectilePrefabName={12}, effeciency={13}, damage={14}, accuracy={15}, fireRate={16}, velocity={17}, maxCharge={18}, clipSize={19}, clipReloadTime={20}]", name, description, type, quality, iconReferance, value, maxStack, prefabName, flarePrefabName, hitPrefabPrefabName, maxBoosters, weaponType, projectilePrefabName, powerConsumption, damage, accuracy, fireRate, velocity, maxCharge, clipSize, clipReloadTime);
        }
    }
}
