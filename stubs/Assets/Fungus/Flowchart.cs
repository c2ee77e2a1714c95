// Stand-in for Fungus's Flowchart (Fungus): variables and blocks by name; a block runs only the Action a scene builder gave it (AddBlock); ExecutedBlocks records every ExecuteBlock call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        public List<string> ExecutedBlocks = new List<string>();
        public int StopAllBlocksCount;
        Dictionary<string, Action> blocks = new Dictionary<string, Action>();
        Dictionary<string, int> integers = new Dictionary<string, int>();
        Dictionary<string, bool> booleans = new Dictionary<string, bool>();

        public void AddBlock(string blockName, Action run = null) { blocks[blockName] = run; }

        public bool ExecuteBlock(string blockName)
        {
            ExecutedBlocks.Add(blockName);
            if (!blocks.TryGetValue(blockName, out Action run)) return false;
            run?.Invoke();
            return true;
        }

        public void StopAllBlocks() { StopAllBlocksCount++; }

        public int GetIntegerVariable(string key) => integers.TryGetValue(key, out int v) ? v : 0;
        public void SetIntegerVariable(string key, int value) { integers[key] = value; }
        public bool GetBooleanVariable(string key) => booleans.TryGetValue(key, out bool v) && v;
        public void SetBooleanVariable(string key, bool value) { booleans[key] = value; }
    }
}
