using System;

namespace c {
   internal class CInitializeStorageOnDomain : MarshalByRefObject {
      public CInitializeStorageOnDomain() {
         // Runs in the domain that constructs this, hooking assembly resolution there.
         AppDomain.CurrentDomain.AssemblyResolve += Module1.qv;
      }
   }
}
