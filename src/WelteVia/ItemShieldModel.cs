/*
 * Data holder that adds a booster limit, mass, capacity, charge, full-charge power cost and delay
 * to the inherited ItemModel fields, and its ToString lists the inherited fields first, then these
 * six in declaration order.
 */
namespace WelteVia
{
    public class ItemShieldModel : ItemModel
    {
        public byte maxBoosters;
        public float mass;
        public float capacity;
        public float charge;
        public float fullChargePowerCost;
        public float delay;

        public ItemShieldModel()
        {
        }

        public override string ToString()
        {
            return string.Format("[ItemShieldModel: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, maxBoosters={7}, mass={8}, capacity={9}, charge={10}, fullChargePowerCost={11}, delay={12}]", name, description, type, quality, iconReferance, value, maxStack, maxBoosters, mass, capacity, charge, fullChargePowerCost, delay);
        }
    }
}
