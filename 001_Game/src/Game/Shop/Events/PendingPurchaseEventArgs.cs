/*
 * A purchase the store completed outside the current purchase flow (for example one interrupted
 * in an earlier session): the transaction still has to be claimed and confirmed.
 */
using System;
using Game.Shop.Transactions;

namespace Game.Shop.Events
{
    public class PendingPurchaseEventArgs : EventArgs
    {
        public PendingPurchaseEventArgs(Transaction transaction)
        {
            Transaction = transaction;
        }

        public Transaction Transaction { get; private set; }
    }
}
