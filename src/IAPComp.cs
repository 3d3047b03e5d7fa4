/*
 * Runs the shop panel. Start localizes the labels and wires Cancel to close the panel. BuySuccess
 * applies the reward for a product index to GameState. RestoreTransactions asks the Apple store
 * extension to restore purchases, but only on iPhone, and logs the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class IAPComp : MonoBehaviour
{
    /// <summary>
    /// Crystal amounts for product indices 0 to 5, in order: index 2 adds 550 crystals.
    /// </summary>
    private double[] Outputs = new double[] { 70, 120, 550, 1200, 8000, 22000 };

    // Use this for initialization
    void Start()
    {
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SHOP");
        transform.Find("Restore/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Restore Purchases");
        transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            Destroy(gameObject);
        });
    }

    public void BuySuccess(int index)
    {
        if (!GameState.Instance.MuteEffect)
        {
            AudioSource.PlayClipAtPoint(GameConfig.Pickup04Effect, Camera.main.transform.position);
        }
        // Indices 6, 7 and 8 grant no-ads, doubled gold and speed factor 2. Any other index only
        // plays the sound, which is skipped when effects are muted.
        if (index < 6)
        {
            GameState.Instance.Crystals += Outputs[index];
        }
        else if (index == 6)
        {
            GameState.Instance.NoADs = true;
            GameObject.Find("/Canvas").GetComponent<GameComp>().HideBanner();
        }
        else if (index == 7)
        {
            GameState.Instance.Golds *= 2;
        }
        else if (index == 8)
        {
            GameState.Instance.SpeedFactor = 2;
        }
    }

    public void RestoreTransactions()
    {
        // On every other platform this does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var apple = IAPButton.IAPButtonStoreManager.Instance.ExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(OnTransactionsRestored);
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored " + success);
    }
}
