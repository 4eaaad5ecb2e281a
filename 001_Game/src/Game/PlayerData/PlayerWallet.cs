/*
 * Tracks soft and hard currency balances, loaded from constructor values or a JSON list of funds.
 * Balances change by deltas through the Update methods, which raise the general Changed event and
 * then the currency-specific one. CopyDataFrom and ClearAll change balances without events.
 */
using Game.GameData;
using Game.Utils;

namespace Game.PlayerData
{
    public class PlayerWallet
    {
        
        private int hardCurrency;
        
        private int softCurrency;
        public event ChangedEventHandler Changed;

        public event ChangedEventHandler SoftCurrencyChanged;

        public event ChangedEventHandler HardCurrencyChanged;

        public PlayerWallet(int softCurrency, int hardCurrency)
        {
            SoftCurrency = softCurrency;
            HardCurrency = hardCurrency;
        }

        public PlayerWallet(SimpleJSON.JSONNode data)
        {
            // Entries whose currency is neither "SC" nor "HC" are ignored, a missing currency
            // stays 0, and a repeated one keeps the last quantity read.
            foreach (SimpleJSON.JSONNode fund in data["funds"].AsArray)
            {
                switch (fund["currency"].Value)
                {
                    case "SC":
                        SoftCurrency = fund["quantity"].AsInt;
                        break;
                    case "HC":
                        HardCurrency = fund["quantity"].AsInt;
                        break;
                }
            }
        }

        public int SoftCurrency
        {
            get { return softCurrency; }
            private set { softCurrency = value; }
        }

        public int HardCurrency
        {
            get { return hardCurrency; }
            private set { hardCurrency = value; }
        }

        public void CopyDataFrom(PlayerWallet other)
        {
            SoftCurrency = other.SoftCurrency;
            HardCurrency = other.HardCurrency;
        }

        public void UpdateSoftCurrency(int delta)
        {
            // The delta may be negative and is added with no bound, so 100 with -30 gives 70 and
            // with -150 gives -50.
            SoftCurrency += delta;
            if (Changed != null)
            {
                Changed();
            }

            if (SoftCurrencyChanged != null)
            {
                SoftCurrencyChanged();
            }
        }

        public void UpdateHardCurrency(int delta)
        {
            HardCurrency += delta;
            if (Changed != null)
            {
                Changed();
            }

            if (HardCurrencyChanged != null)
            {
                HardCurrencyChanged();
            }
        }

        public void ClearAll()
        {
            SoftCurrency = 0;
            HardCurrency = 0;
        }

        #region Event Handler Types

        /// <summary>
        /// Parameterless signature shared by all three events; handlers read the balances from the
        /// wallet.
        /// </summary>
        public delegate void ChangedEventHandler();

        #endregion
        
    }
}
