/*
 * Data holder that adds a prefab name to the inherited ItemModel fields, and its ToString prints
 * the inherited fields followed by that name.
 */
namespace WelteVia
{
    public class ItemPaintModel : ItemModel
    {
        public string prefabName;

        public ItemPaintModel()
        {
        }

        public override string ToString()
        {
            return string.Format("[ItemPaintModel: : name={0}, description={1}, type={2}, quality={3}, iconReferance={4}, value={5}, maxStack={6}, prefabName={7}]", name, description, type, quality, iconReferance, value, maxStack, prefabName);
        }
    }
}
