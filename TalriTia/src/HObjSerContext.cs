/*
 * Registry of the objects already met during one serialization or deserialization pass, keyed by
 * ObjectId, so that an object referenced again is written as a reference only and read back as the
 * same instance.
 */
using System;
using System.Collections.Generic;

namespace TalriTia
{
    public class HObjSerContext
    {
        #region internal data
        protected Dictionary<Guid, HObjBase> _Objects = new Dictionary<Guid, HObjBase>();
        #endregion

        #region public methods
        public HObjBase GetObject(Guid objectId)
        {
            HObjBase obj = null;
            if (!_Objects.TryGetValue(objectId, out obj))
                return null;
            return obj;
        }
        /// <summary>
        /// Registering an id twice throws, because each object is written or read in full only once
        /// per pass.
        /// </summary>
        public void AddObject(HObjBase obj)
        {
            if (obj == null) throw new ArgumentException("obj");
            if (_Objects.ContainsKey(obj.ObjectId))
                throw new Exception(String.Format("Duplicated object {0}", obj.ToString()));
            _Objects.Add(obj.ObjectId, obj);
        }
        #endregion
    }
}
