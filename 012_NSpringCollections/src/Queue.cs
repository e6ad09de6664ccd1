namespace NSpring.Collections {
    /// <summary>
    /// The properties and helpers here touch these fields only while holding monitor, so subclasses
    /// should update them under the same lock.
    /// </summary>
    public abstract class Queue {
        /// <summary>
        /// An empty object array used for improved performance.
        /// </summary>
        private static object[] EMPTY_OBJECT_ARRAY = new object[0];

        /// <summary>
        /// <b>false</b> if the queue is closed; otherwise <b>true</b>.
        /// </summary>
        protected bool isOpen = true;

        /// <summary>
        /// Lock monitor for threading operations.
        /// </summary>
        protected object monitor = new object();

        /// <summary>
        /// The number of objects in this Queue.
        /// </summary>
        protected int count;

        /// <summary>
        /// Indicates whether a null object is permitted in this Queue.
        /// </summary>
        protected bool isNullAllowed;

        //
        // Constructors
        //
        protected Queue() { }

        //
        // Methods
        //
        public abstract void Add(object _object);

        public abstract object Peek();

        public abstract object Peek(int _millisecondsTimeout);

        public abstract object Remove();

        public abstract object Remove(int _millisecondsTimeout);

        public abstract void Close();

        public abstract void Clear();

        /// <summary>
        /// Holds the monitor for the whole drain so count cannot change between sizing the array
        /// and the Remove calls. Remove may take the monitor again, which a C# lock allows on the
        /// same thread.
        /// </summary>
        public virtual object[] RemoveAll() {
            lock (monitor) {
                // An empty queue returns the shared zero-length array instead of allocating a new
                // one.
                if (count == 0)
                    return EMPTY_OBJECT_ARRAY;

                object[] objects = new object[count];

                for (int x = 0; x < objects.Length; x++)
                    objects[x] = Remove();

                return objects;
            }
        }

        /// <summary>
        /// Close is called only to wake waiting threads. The previous open state is restored before
        /// the lock is released, so an open queue stays open.
        /// </summary>
        public void ReleaseWaitingThreads() {
            lock (monitor) {
                bool wasOpen = isOpen;

                Close();

                isOpen = wasOpen;
            }
        }

        public virtual void Open() {
            lock (monitor) {
                isOpen = true;
            }
        }

        //
        // Properties
        //
        public bool IsOpen {
            get {
                lock (monitor) {
                    return isOpen;
                }
            }
        }

        public int Count {
            get {
                lock (monitor) {
                    return count;
                }
            }
        }

        public bool IsNullAllowed {
            get {
                lock (monitor) {
                    return isNullAllowed;
                }
            }
            set {
                lock (monitor) {
                    isNullAllowed = value;
                }
            }
        }
    }
}
