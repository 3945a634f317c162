// ShopPanel names Product without importing this namespace.
global using Product = VELMENEX.DevKit.BaseSetting.AppSer.Product;

namespace VELMENEX.DevKit.BaseSetting.AppSer
{
    public class Product
    {
        /// <summary>
        /// The enum's ToString gives "noADs", which matches the name of the noads entry in Launch's
        /// product list.
        /// </summary>
        public static readonly Data _Remove_Ads = new Data { name = TJIAP.PurchaseType.noADs.ToString() };

        public class Data
        {
            public string name;
            public bool subs;
            public bool restore;
        }
    }
}
