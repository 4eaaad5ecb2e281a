/*
 * Base for a view bound to one data item. Init stores the item before calling OnInit, so
 * subclasses can read it there.
 */
using UnityEngine;

namespace Garvotor.UI
{
    public abstract class ItemUI<T> : MonoBehaviour
    {
        protected T item;
        public T Item { get { return item; } }

        public void Init(T item)
        {
            this.item = item;
            OnInit();
        }

        protected abstract void OnInit();
    }
}
