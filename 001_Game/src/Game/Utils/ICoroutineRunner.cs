/*
 * Runs coroutines for code that is not a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace Game.Utils
{
    public interface ICoroutineRunner
    {
        Coroutine StartCoroutine(IEnumerator routine);
    }
}
