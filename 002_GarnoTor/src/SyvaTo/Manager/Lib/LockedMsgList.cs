/*
 * Guards adding, removing and clearing CXNLMsg entries with one private lock; inherited List
 * members such as the indexer, Count and Add itself take no lock.
 */
using System;
using System.Collections.Generic;
using SyvaTo.Manager.XNL_XCMP;

namespace SyvaTo.Manager.Lib {
    class LockedMsgList: List<CXNLMsg> {
        public void AddMsg(CXNLMsg e) {
            lock (thisLock) {
                Add(e);
            }
        }
        
        public void RemoveMsgAt(int e) {
            lock (thisLock) {
                RemoveAt(e);
            }
        }
        
        public void ClearMsgs() {
            lock (thisLock) {
                Clear();
            }
        }

        private Object thisLock = new Object();
    }
}
