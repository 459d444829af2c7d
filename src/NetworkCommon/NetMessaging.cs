/*
 * Caches per-type handler tables and sends messages to the server. Each table maps an RmiID to
 * handlers ordered by eMethodSequence, and relay handlers sit in a separate table under the same
 * type key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Nettention.Proud;

namespace NetworkCommon
{
    public static class ClientMethodFormCache
    {
        private static Dictionary<Type, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>> _forms = new Dictionary<Type, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>>();
        private static Dictionary<Type, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>> _relayForms = new Dictionary<Type, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>>>();

        public static void AddMethodsForm(Type type, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> methods, Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> relayMethods)
        {
            // The first registration for a type wins; later calls with the same type are ignored
            // and both tables stay unchanged.
            if (_forms.ContainsKey(type))
                return;

            _forms.Add(type, methods);
            _relayForms.Add(type, relayMethods);
        }

        public static bool GetMethodsForm(Type type, out Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> methods, out Dictionary<RmiID, SortedDictionary<eMethodSequence, MethodForm>> relayMethods)
        {
            bool ret = true;
            bool forms = _forms.TryGetValue(type, out methods);
            bool relaynethodforms = _relayForms.TryGetValue(type, out relayMethods);

            // True only when the type has both tables; when one is missing, its out value is null.
            return forms && relaynethodforms == ret;
        }
    }

    internal class ClientProxy : RmiProxy
    {
        private HostID[] _lists;
        private RmiID[] _rmiLists;

        public ClientProxy(RmiID[] list)
        {
            base.enableNotifySendByProxy = false;
            _rmiLists = list;
        }

        public override RmiID[] GetRmiIDList()
        {
            // Throws when the proxy was built with a null list.
            if (_rmiLists == null)
                throw new NullReferenceException();
            return _rmiLists;
        }

        public void SendMessage(RmiID command, Message message)
        {
            // The target list is built once, on the first send, and holds only the server host.
            if (_lists == null)
            {
                _lists = new HostID[1];
                _lists[0] = HostID.HostID_Server;
            }
            
            // Every message goes out reliably, with the command's name as the RMI name.
            RmiSend(_lists, RmiContext.ReliableSend, message, command.ToString(), command);
        }
    }
}
