// Stand-in for XNA 3.1: GameServiceContainer.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> m_services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            // There is no check that provider is of the given type, unlike XNA's AddService.
            m_services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object l_service;
            m_services.TryGetValue(type, out l_service);
            return l_service;
        }
    }
}
