/*
 * Starts the Bazaar billing service through the shared StoreHandler instance and grants coins
 * after successful purchases. BuyProduct records the chosen index before it starts a purchase, so
 * the failure handler can retry that product. The success handler maps product indices to coin
 * amounts for AddCoin, which adds them through the Items component on Item_F and shows a
 * confirmation. Each failure code is reported through the scene's Message component.
 */
using UnityEngine;
using BazaarInAppBilling;

public class InAppStore : MonoBehaviour
{
   
    /// <summary>
    /// Last index passed to BuyProduct, read only by OnPurchaseFailed to repeat the purchase on
    /// error code 14.
    /// </summary>
    private int selectedProductIndex;
    /// <summary>
    /// Its GameObject must also carry an Items component, because AddCoin looks that component up
    /// there.
    /// </summary>
    public MonoBehaviour Item_F;
    void Start()
    {
        StoreHandler.instance.InitializeBillingService(OnServiceInitializationFailed, OnServiceInitializedSuccessfully);
    }

    public void BuyProduct(int index)
    {
        selectedProductIndex = index; // ذخیره شاخص محصول انتخاب شده

        StoreHandler.instance.Purchase(index, OnPurchaseFailed, OnPurchasedSuccessfully);
    }

    void OnServiceInitializedSuccessfully()
    {


    }

    void OnServiceInitializationFailed(int errorCode, string message)
    {

    }

    void OnPurchasedSuccessfully(Purchase purchase, int productIndex)
    {
        // Index 2, for example, grants 2000 coins. Any index outside 0 to 3 throws
        // UnassignedReferenceException with the product id and index, so a new product needs its
        // own case here.
        switch (productIndex)
        {
            case 0:
                AddCoin(500);
                break;
            case 1:
                AddCoin(1000);
                break;
            case 2:
                AddCoin(2000);
                break;
            case 3:
                AddCoin(3000);
                break;
            default:
                throw new UnassignedReferenceException("You forgot to give user the product after purchase. product: " + purchase.productId + ", index: " + productIndex);
        }
    }

    void OnPurchaseFailed(int errorCode, string message)
    {
        // Codes outside 1 to 14 match no case and show no message.
        switch (errorCode)
        {
            case 14:
                FindObjectOfType<Message>().Show("سرویس در دسترس تلاش برای خرید بسته", "error");
                // Starts a new purchase of the same product with the same callbacks right after
                // the message is shown.
                BuyProduct(selectedProductIndex);
                break;

            case 1:
                FindObjectOfType<Message>().Show("تنظیمات شبکه مشکل دارد", "error");

                break;
            case 2:
                FindObjectOfType<Message>().Show("برنامه کافه بازار در گوشی شما نصب نشده است!", "error");
                break;
            case 3:
                FindObjectOfType<Message>().Show("سرویس تعریف نشده است!", "error");
                break;
            case 4:
                FindObjectOfType<Message>().Show("مشکل در تنظیمات داخلی گوشی همراه", "error");
                break;
            case 5:
                FindObjectOfType<Message>().Show("عملیات لغو شد!", "error");
                break;
            case 6:
                FindObjectOfType<Message>().Show("مشکل در نوع محصول", "error");
                break;
            case 7:
                FindObjectOfType<Message>().Show("لطفا در کافه بازار وارد شوید!", "error");
                break;
            case 8:
                FindObjectOfType<Message>().Show("محصول مورد نظر پیدا نشد!", "error");
                break;
            case 9:
                FindObjectOfType<Message>().Show("ادمین ارائه دهنده تعریف نشده است!", "error");
                break;
            case 10:
                FindObjectOfType<Message>().Show("مشکل در خرید! خرید مورد نظر بازپرداخت می شود!", "error");
                break;

            case 11:
                FindObjectOfType<Message>().Show("عدم سازگاری!", "error");
                break;
            case 12:
                FindObjectOfType<Message>().Show("آدرس محصول اشتباه است!", "error");
                break;
            case 13:
                FindObjectOfType<Message>().Show("شناسه محصول اشتباه است!", "error");
                break;
        }
    }

    void AddCoin(int value)
    {
        // The coin amount goes in the second argument of add_item, and the other arguments are the
        // same for every pack.
        Item_F.GetComponent<Items>().add_item(0, value, 0, 0, true);

        FindObjectOfType<Message>().Show("بسته مورد نظر برای شما فعال شد!", "successful");
    }
}
