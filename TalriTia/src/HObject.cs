/*
 * Defines the base for a hierarchy of objects identified by a Guid, each with a typed parent,
 * optional children, a binary serialization format, a text dump and a consistency report. HObjBase
 * drives serialization: an object writes its parent reference, its version, its own data buffer
 * and its children. An HObjSerContext shared through the pass makes every object appear in full
 * only once, and later occurrences are written as id and type only. HObjBase<TP> stores the parent
 * under a required type, and HObjContainer<TP> exposes a children collection and extends id
 * renewal, updating and consistency checking to every child recursively. Derived classes supply
 * the data, the version, a type code and a factory that turns type codes back into objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using TalriTia.Collections;

namespace TalriTia
{
    public abstract class HObjBase : IHObjConsistant, IHObjDumpable
    {
        #region user methods

        /// <summary>
        /// Name given to the ConsistancyInfo that CI and CheckConsistancy create for this object.
        /// </summary>
        protected abstract string GetConsistancyName();

        #endregion

        #region internal protected data

        /// <summary>
        /// Identity of the object: Equals, GetHashCode and the serialization references all use it.
        /// </summary>
        protected Guid _ObjectId = Guid.NewGuid();
        /// <summary>
        /// Created lazily by CI or CheckConsistancy and reused afterwards.
        /// </summary>
        protected ConsistancyInfo _CI;

        #endregion

        #region serialization implementation methods

        //to override if needed
        protected virtual void DumpType(IndentedTextWriter itw)
        {
            itw.Write(GetType().Name);
        }

        protected virtual void DumpThis(IndentedTextWriter itw)
        {
            itw.Write("no specific data");
        }

        protected virtual void DumpObjectId(IndentedTextWriter itw)
        {
            itw.Write("obj id: {0}", _ObjectId.ToString());
        }

        #endregion

        #region serialization object translation implementation methods

        //must override it
        protected abstract HObjBase CreateObject(UInt16 type);

        //must override it
        protected abstract UInt16 GetSerVersion();

        //to override if needed to check for valid children
        internal virtual bool CanSerializeCore(HObjBase child)
        {
            return true;
        }

        //must override to serialize
        protected abstract void SerializeObject(BinaryWriter s);

        //must override to deserialize
        protected abstract void DeserializeObject(UInt16 version, BinaryReader s);

        //must override to set the parent
        public abstract void SetParent(HObjBase parent);

        //must override to get the parent
        public abstract HObjBase GetParent();

        //must override to return exact type
        public abstract UInt16 GetSerType();

        //to override if needed
        internal virtual ICollection GetChildrenCore()
        {
            return null;
        }

        //to override if needed
        internal virtual bool SetChildCore(HObjBase child)
        {
            return false;
        }

        #endregion

        #region serialization impl methods

        /// <summary>
        /// Gives this object a fresh id; containers override this to renew their children's ids
        /// too.
        /// </summary>
        internal virtual void _UpdateIds()
        {
            UpdateObjectId();
        }

        internal virtual bool Update(ObjectByTypeCollection updateData)
        {
            return UpdateObject(updateData);
        }

        /// <summary>
        /// Reuses the existing report after clearing it, so its detached children do not pile up
        /// across checks, then lets the derived hook fill it.
        /// </summary>
        internal virtual void CheckConsistancy(ObjectByTypeCollection consistancyData)
        {
            if (_CI == null)
                _CI = new ConsistancyInfo(GetConsistancyName());
            else
                _CI.Clear();
            CheckConsistancy(consistancyData, _CI);
        }

        /// <summary>
        /// Writes this object's body: parent reference, version, data buffer, child count and child
        /// references. The object is registered first, so any reference back to it from its parent
        /// or children is written as id and type only, which stops the recursion.
        /// </summary>
        internal void Serialize(BinaryWriter s, HObjSerContext serContext)
        {
            serContext.AddObject(this);

            // The parent is written before this object's own data. If the parent has not been
            // written yet in this pass, it is serialized in full here, including its own children.
            SerializeElement(s, GetParent(), serContext);
            //serialize version
            s.Write(GetSerVersion());

            //get data
            MemoryStream ms = new MemoryStream();
            // Derived data goes to a separate buffer, so the reader can skip decoding when the
            // buffer is empty.
            BinaryWriter bw = new BinaryWriter(ms);
            SerializeObject(bw);

            //serialize data
            SerializeBuf(s, ms.ToArray());

            //serialize children
            ICollection children = GetChildrenCore();
            if (children != null)
            {
                // Null entries are counted out here and skipped below, so the count matches the
                // number of elements actually written.
                int count = 0;
                foreach (object o in children)
                    if (o != null)
                        count++;
                s.Write(count);
                foreach (object o in children)
                    if (o != null)
                    {
                        if (o is HObjBase)
                        {
                            HObjBase obj = (HObjBase)o;
                            // A child that is not an HObjBase, or one that CanSerializeCore
                            // rejects, aborts the whole serialization with an exception.
                            if (CanSerializeCore(obj))
                                SerializeElement(s, obj, serContext);
                            else
                                throw new Exception(String.Format("Cannot serialize a child because it's not a HObjBase object ({0})", o.ToString()));
                        }
                        else
                            throw new Exception(String.Format("Cannot serialize a child because it's not a HObjBase object ({0})", o.ToString()));
                    }
            }
            else
                s.Write(0);
        }

        /// <summary>
        /// Reads back the layout written by Serialize in the same order. It is reached only through
        /// _Deserialize or DeserializeElement, which have already consumed the id and type.
        /// </summary>
        internal void Deserialize(BinaryReader s, HObjSerContext serContext)
        {
            // Registered before anything is read, so a reference back to this object inside its
            // parent or children resolves to this instance.
            serContext.AddObject(this);

            SetParent(DeserializeElement(s, serContext));
            //deserialize version
            UInt16 version = s.ReadUInt16();

            //deserialize data
            byte[] buf = DeserializeBuf(s);

            //call derived deserialize
            if (buf != null && buf.Length > 0)
            {
                // DeserializeObject is called only for a non-empty buffer, so derived readers
                // never receive an empty stream.
                MemoryStream ms = new MemoryStream(buf);
                DeserializeObject(version, new BinaryReader(ms));
            }
            //deserialize children
            int childCount = s.ReadInt32();
            // Each child is either a reference to an object already read in this pass or a full
            // new object. SetChildCore must accept it, or the read fails.
            for (int i = 0; i < childCount; i++)
            {
                HObjBase child = DeserializeElement(s, serContext);
                if (!SetChildCore(child))
                    throw new Exception(String.Format("{0}.SetChild(HObjBase) desn't accept children of type {1}", GetType().Name, child.GetType().Name));
            }
        }
        #endregion

        #region serialization service methods

        protected static void SerializeBuf(BinaryWriter s, byte[] buf)
        {
            SerHelpers.Write(s, buf);
        }

        protected static byte[] DeserializeBuf(BinaryReader s)
        {
            return (byte[])SerHelpers.Read(s);
        }

        /// <summary>
        /// Guid.Empty stands for "no object" and is written as a null buffer.
        /// </summary>
        protected static void SerializeGuid(BinaryWriter s, Guid guid)
        {
            if (guid != Guid.Empty)
                SerializeBuf(s, guid.ToByteArray());
            else
                SerializeBuf(s, null);
        }

        /// <summary>
        /// A null or empty buffer reads back as Guid.Empty, mirroring SerializeGuid.
        /// </summary>
        protected static Guid DeserializeGuid(BinaryReader s)
        {
            byte[] buf = DeserializeBuf(s);
            if (buf == null || buf.Length <= 0)
                return Guid.Empty;
            return new Guid(buf);
        }

        /// <summary>
        /// Writes a reference as id and type code; the full body follows only when the object has
        /// not yet been registered in this pass. A null reference is written as just the empty-id
        /// marker, with no type code.
        /// </summary>
        private void SerializeElement(BinaryWriter s, HObjBase c, HObjSerContext serContext)
        {
            if (c != null)
            {
                SerializeGuid(s, c.ObjectId);
                s.Write(c.GetSerType());
                if (serContext.GetObject(c.ObjectId) == null)
                    c.Serialize(s, serContext);
            }
            else
                SerializeGuid(s, Guid.Empty);
        }

        /// <summary>
        /// Reverses SerializeElement. An empty id yields null without reading a type code, and a
        /// known id returns the instance already read. An unknown id is built by this object's
        /// CreateObject factory, which must return an object with the same type code; that object
        /// is then read in full under the stored id.
        /// </summary>
        private HObjBase DeserializeElement(BinaryReader s, HObjSerContext serContext)
        {
            HObjBase res = null;
            Guid objId = DeserializeGuid(s);
            if (objId != Guid.Empty)
            {
                UInt16 type = s.ReadUInt16();
                res = serContext.GetObject(objId);
                if (res == null)
                {
                    res = CreateObject(type);
                    if (res == null)
                        throw new Exception(String.Format("{0} cannot create child of type {1}", GetType().Name, type));
                    if (res.GetSerType() != type)
                        throw new Exception(String.Format("{0}.CreateChild(ushort) returned a child of type {1} (expected type was {2})", GetType().Name, res.GetSerType(), type));
                    res.SetObjectId(objId);
                    res.Deserialize(s, serContext);
                }
            }
            return res;
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Climbs the parent chain until it reaches a parent whose type equals or derives from the
        /// given type; returns null at the top of the chain.
        /// </summary>
        protected virtual HObjBase GetParentByType(Type type)
        {
            HObjBase parent = GetParent();
            if (parent != null)
            {
                Type pt = parent.GetType();
                if (pt != type && !pt.IsSubclassOf(type))
                    parent = parent.GetParentByType(type);
            }
            return parent;
        }

        #endregion

        #region internal data serialization methods

        protected virtual void UpdateObjectId()
        {
            SetObjectId(Guid.NewGuid());
        }

        protected virtual bool UpdateObject(ObjectByTypeCollection updateData)
        {
            return false;
        }

        protected virtual void CheckConsistancy(ObjectByTypeCollection consistancyData, ConsistancyInfo ci)
        {
        }

        #endregion

        #region top-level serialization methods

        /// <summary>
        /// Entry point for writing a whole graph. Writes the root's id and type code, the same
        /// prefix SerializeElement uses, then its body with a fresh context.
        /// </summary>
        protected void _Serialize(BinaryWriter s)
        {
            SerializeGuid(s, _ObjectId);
            s.Write(GetSerType());
            Serialize(s, new HObjSerContext());
        }

        /// <summary>
        /// Reads the prefix written by _Serialize into this existing instance and checks the type
        /// code against its own, then reads the body with a fresh context.
        /// </summary>
        protected void _Deserialize(BinaryReader s)
        {
            _ObjectId = DeserializeGuid(s);
            UInt16 type = s.ReadUInt16();
            if (type != GetSerType())
                throw new Exception(String.Format("{0}: unexpected object of type {1}", GetType().Name, type));
            Deserialize(s, new HObjSerContext());
        }

        #endregion

        #region public data

        public Guid ObjectId { get { return _ObjectId; } }

        /// <summary>
        /// Returns the report filled by the last CheckConsistancy, or an empty one named by
        /// GetConsistancyName.
        /// </summary>
        public ConsistancyInfo CI
        {
            get 
            {
                if (_CI == null)
                    _CI = new ConsistancyInfo(GetConsistancyName());
                return _CI; 
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Hash and equality follow ObjectId, so two instances with the same id are equal. Changing
        /// the id while the object sits in a hash-based collection leaves it stored under the old
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return _ObjectId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            HObjBase o = obj as HObjBase;
            if (o == null)
                return false;
            return _ObjectId == o._ObjectId;
        }

        public void SetObjectId(Guid objectId)
        {
            _ObjectId = objectId;
        }

        /// <summary>
        /// Returns null when no ancestor matches, unless throwException is set.
        /// </summary>
        public object GetParent(Type type, bool throwException)
        {
            object parent = GetParentByType(type);
            if (parent == null)
            {
                if (throwException)
                    throw new Exception(String.Format("This object doesn't have a parent of type {0}",
                    type.Name));
            }
            return parent;
        }

        public void GetParent<T>(out T parent, bool throwException)
        {
            parent = (T)GetParent(typeof(T), throwException);
        }

        /// <summary>
        /// Throws when no ancestor of type T exists.
        /// </summary>
        public void GetParent<T>(out T parent)
        {
            GetParent<T>(out parent, true);
        }

        /// <summary>
        /// Only sets the child's parent, and only when the child has none. A child already attached
        /// elsewhere is left unchanged without error.
        /// </summary>
        public virtual void Add(HObjBase child)
        {
            if (child != null && child.GetParent() == null)
                child.SetParent(this);
        }

        public void UpdateIds()
        {
            _UpdateIds();
        }

        /// <summary>
        /// Passes null as the update data, so UpdateObject overrides must accept a null collection.
        /// </summary>
        public bool Update()
        {
            return Update(null);
        }

        /// <summary>
        /// Starts a check over the whole subtree with one shared, empty collection.
        /// </summary>
        public void CheckConsistancy()
        {
            CheckConsistancy(new ObjectByTypeCollection());
        }

        /// <summary>
        /// Writes the type, own data and id on one line, then each non-null child one indentation
        /// level deeper. The finally block restores the indent even if a child's dump throws.
        /// </summary>
        public virtual void Dump(IndentedTextWriter itw)
        {
            DumpType(itw);
            itw.Write(", ");
            DumpThis(itw);
            itw.Write(", ");
            DumpObjectId(itw);
            itw.WriteLine();
            ICollection children = GetChildrenCore();
            if (children != null && children.Count > 0)
            {
                itw.Indent++;
                try
                {
                    foreach (object o in children)
                    {
                        if (o is IHObjDumpable)
                            ((IHObjDumpable)o).Dump(itw);
                        else if (o != null)
                            itw.WriteLine(o.ToString());
                    }
                }
                finally
                {
                    itw.Indent--;
                }
            }
        }

        /// <summary>
        /// Returns only the DumpThis part, without type, id or children.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            IndentedTextWriter itw = new IndentedTextWriter(new StringWriter(sb));
            DumpThis(itw);
            return sb.ToString();
        }

        public void Dump(StringBuilder sb)
        {
            IndentedTextWriter itw = new IndentedTextWriter(new StringWriter(sb));
            Dump(itw);
        }
        #endregion
    }

    /// <summary>
    /// Keeps the parent strongly typed as TP.
    /// </summary>
    public abstract class HObjBase<TP> : HObjBase
        where TP : HObjBase
    {
        #region public properties
        protected TP _Parent;
        public TP Parent { get { return _Parent; } }
        #endregion

        #region overrides
        /// <summary>
        /// Accepts null to detach, otherwise only a TP instance; anything else throws
        /// ArgumentException.
        /// </summary>
        public override void SetParent(HObjBase parent)
        {
            if (parent != null && !(parent is TP))
                throw new ArgumentException(String.Format("parent must be of {0} type", typeof(TP).Name));
            _Parent = parent as TP;
        }

        public override HObjBase GetParent()
        {
            return _Parent;
        }
        #endregion
    }

    /// <summary>
    /// Base for objects that own children. Derived classes expose the collection and accept
    /// children during deserialization. This class routes the core serialization hooks to them and
    /// extends id renewal, updates and consistency checks to every HObjBase child.
    /// </summary>
    public abstract class HObjContainer<TP> : HObjBase<TP>, IHObjGetChildren
        where TP : HObjBase
    {
        #region container implementation methods

        protected abstract ICollection GetChildrenBase();

        protected abstract bool SetChild(HObjBase child);

        #endregion

        #region object containder service methods

        internal override ICollection GetChildrenCore()
        {
            return GetChildrenBase();
        }

        internal override bool CanSerializeCore(HObjBase child)
        {
            return CanSerialize(child);
        }

        internal override bool SetChildCore(HObjBase child)
        {
            return SetChild(child);
        }

        internal override void _UpdateIds()
        {
            base._UpdateIds();
            UpdateChildrenId();
        }

        /// <summary>
        /// UpdateChildren is evaluated before the OR, so it always runs, even when this object
        /// already reported a change.
        /// </summary>
        internal override bool Update(ObjectByTypeCollection updateData)
        {
            bool res = base.Update(updateData);
            res = UpdateChildren(updateData) || res;
            return res;
        }

        /// <summary>
        /// Runs this object's own check first, which clears _CI, and then attaches each child's
        /// fresh report to it.
        /// </summary>
        internal override void CheckConsistancy(ObjectByTypeCollection consistancyData)
        {
            base.CheckConsistancy(consistancyData);
            CheckConsistancyChildren(consistancyData, _CI);
        }

        #endregion

        #region protected methods

        protected virtual bool CanSerialize(object child)
        {
            return true;
        }

        /// <summary>
        /// Through UpdateIds, each child renews its own id and, if it is a container, its
        /// children's ids, so the whole subtree gets new ids.
        /// </summary>
        protected virtual void UpdateChildrenId()
        {
            ICollection children = GetChildrenBase();
            if (children != null)
                foreach (object o in children)
                {
                    HObjBase child = o as HObjBase;
                    if (child != null)
                        child.UpdateIds();
                }
        }

        /// <summary>
        /// Returns true when any child reported a change. The call comes first in the OR, so every
        /// child is updated.
        /// </summary>
        protected virtual bool UpdateChildren(ObjectByTypeCollection updateData)
        {
            bool res = false;
            ICollection children = GetChildrenBase();
            if (children != null)
                foreach (object o in children)
                {
                    HObjBase child = o as HObjBase;
                    if (child != null)
                        res = child.Update(updateData) || res;
                }
            return res;
        }

        /// <summary>
        /// The += operator adds the child's report to ci in place, so the parent's report gains the
        /// child even though only the local variable is reassigned.
        /// </summary>
        protected virtual void CheckConsistancyChildren(ObjectByTypeCollection consistancyData, ConsistancyInfo ci)
        {
            ICollection children = GetChildrenBase();
            if (children != null)
                foreach (object o in children)
                {
                    HObjBase child = o as HObjBase;
                    if (child != null)
                    {
                        child.CheckConsistancy(consistancyData);
                        ci += child.CI;
                    }
                }
        }

        #endregion

        #region IHObjGetChildren dependencies

        /// <summary>
        /// Depth-first search that appends children whose runtime type equals the given type
        /// exactly, with subclasses not included. It also descends into any child that can list its
        /// own children.
        /// </summary>
        public virtual void GetChildrenOfType(Type type, IList list)
        {
            ICollection children = GetChildrenBase();
            if (children != null)
                foreach (object o in children)
                    if (o != null)
                    {
                        if (o.GetType() == type)
                            list.Add(o);
                        IHObjGetChildren getChildren = o as IHObjGetChildren;
                        if (getChildren != null)
                            getChildren.GetChildrenOfType(type, list);
                    }
        }

        #endregion
    }
}
