/*
 * Data holder that adds a booster limit, mass, capacity and a power-generation array to the
 * inherited ItemModel fields, and its ToString lists the inherited fields first, then these four.
 */
namespace WelteVia
{
    public class ItemReactorModel : ItemModel
    {
        public byte maxBoosters;
        public float mass;
        public float capacity;
        public float[] powerGeneration;

        public ItemReactorModel()
        {
        }

        public override string ToString()
        {
            return string.Format("[ItemReactorModel: name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, maxBoosters={7}, mass={8}, capacity={9}, powerGeneration={10}]", name, description, type, quality, iconReferance, value, maxStack, maxBoosters, mass, capacity, powerGeneration);
        }
    }
}
