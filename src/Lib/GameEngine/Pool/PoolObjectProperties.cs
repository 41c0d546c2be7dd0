/*
 * Pausable component storing the pool type index, which is reported when effects end.
 */
using Lib.GameEngine.States;

namespace Lib.GameEngine.Pool {
    public class PoolObjectProperties : PausableBehaviour {
        
        public int typeInPool;
    }
}
