/*
 * Caches the result of a supplied function and calls it again on the first read after the
 * configured window has passed since the last call. Reads inside the window return the cached
 * value without calling the function.
 */
using System;

namespace WelneVio.Internals
{
    /// <summary>
    /// Applies an expiration window to a lazily computed value
    /// </summary>
    internal class ExpiringLazy<T>
    {
        public ExpiringLazy(Func<T> setter, TimeSpan expirationWindow)
        {
            Setter = setter;
            ExpirationWindow = expirationWindow;
        }

        public TimeSpan ExpirationWindow { get; private set; }

        private Func<T> Setter { get; set; }

        public bool IsValueCreated { get; private set; }

        private DateTimeOffset _lastSet;

        /// <summary>
        /// Math.Abs makes a last-set time that lies in the future count toward expiry too. Before
        /// the first read, _lastSet holds its default, which is far in the past, so the value
        /// counts as expired.
        /// </summary>
        public bool IsExpired { get { return Math.Abs(DateTimeOffset.UtcNow.UtcTicks - _lastSet.UtcTicks) > ExpirationWindow.Ticks; } }

        private T _valueMember;
        public T Value 
        {
            get 
            {
                if (IsExpired || !IsValueCreated) 
                {
                    _valueMember = Setter.Invoke();
                    _lastSet = DateTime.UtcNow;
                    IsValueCreated = true;
                }
                return _valueMember; 
            } 
        }
    }
}
