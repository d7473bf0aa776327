// Stand-in for Blocker of the library Cucumber.SL1.LogicCollection, which can't be had here: it
// blocks while any of its listeners answers true.
using System;
using System.Collections.Generic;

namespace Cucumber.SL1.LogicCollection
{
    [Serializable]
    public class Blocker
    {
        private readonly List<Func<bool>> listeners = new List<Func<bool>>();

        public void AddListener(Func<bool> listener) => listeners.Add(listener);

        public bool GetState() => listeners.Exists(listener => listener());
    }
}
