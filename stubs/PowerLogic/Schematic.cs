// Stand-in for PADS Logic, a CAD host program reached through COM, which Mono lacks: a plain in-memory
// schematic. Its objects are handed out as the PowerLogic interfaces through a transparent proxy (the
// interfaces derive from embedded interop types, which another assembly can't implement directly), each
// call going to the member of the same name. A caller hands AsApplication() to PadsLogic_Deal through its
// public field pcbAppCurrent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PowerLogic;

namespace PowerLogicStandIn
{
    /// <summary>Hands out a plain object as a PowerLogic interface; a call runs the object's member of the same name.</summary>
    internal class Dispatch : RealProxy
    {
        private readonly object target;

        private Dispatch(Type type, object target) : base(type)
        {
            this.target = target;
        }

        /// <summary>Interface names the PowerLogic interface; the type is looked up, as naming one that derives from an embedded interop type doesn't compile here.</summary>
        internal static object As(string Interface, object target)
        {
            return new Dispatch(typeof(objects).Assembly.GetType("PowerLogic." + Interface), target).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage message)
        {
            IMethodCallMessage call = (IMethodCallMessage)message;
            try
            {
                object result = target.GetType().GetMethod(call.MethodName).Invoke(target, call.Args);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }

    public class SchematicApplication
    {
        public readonly SchematicDocument Document;

        public SchematicApplication(string fullName)
        {
            Document = new SchematicDocument(fullName);
        }

        /// <summary>This schematic as the application that PadsLogic_Deal.pcbAppCurrent takes.</summary>
        public PowerLogic.Application AsApplication()
        {
            return (PowerLogic.Application)Dispatch.As("Application", this);
        }

        public object ActiveDocument { get { return Dispatch.As("Document", Document); } }
    }

    public class SchematicDocument
    {
        /// <summary>The parts placed, in order; their designators are their names.</summary>
        public readonly List<Part> Parts = new List<Part>();

        /// <summary>The part types in use, each a part named by its type.</summary>
        public readonly List<Part> Types = new List<Part>();

        /// <summary>The designators selected by SelectObjects, in the order they were selected.</summary>
        public readonly List<string> Selected = new List<string>();

        public readonly SchematicView View = new SchematicView();

        public SchematicDocument(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public object ActiveView { get { return Dispatch.As("View", View); } }

        public object ActiveSheet { get { return Dispatch.As("Sheet", new SchematicSheet(this)); } }

        public object Components { get { return Dispatch.As("objects", new PartCollection(Parts)); } }

        public object PartTypes { get { return Dispatch.As("objects", new PartCollection(Types)); } }

        public void SelectObjects(object type, string Name, bool Select)
        {
            Selected.Remove(Name);
            if (Select)
                Selected.Add(Name);
        }

        /// <summary>Places a part of the given type under the given designator.</summary>
        public Part Place(string partTypeName, string refDes, double x = 0, double y = 0)
        {
            if (!Types.Any(p => p.Name == partTypeName))
                Types.Add(new Part(partTypeName, partTypeName, 0, 0));
            Part part = new Part(refDes, partTypeName, x, y);
            Parts.Add(part);
            return part;
        }
    }

    public class SchematicSheet
    {
        private readonly SchematicDocument document;

        internal SchematicSheet(SchematicDocument document)
        {
            this.document = document;
        }

        public object AddComponent(string partTypeName, string refDes, double PositionX, double PositionY, double DeltaX, double DeltaY, object unit)
        {
            return Dispatch.As("Component", document.Place(partTypeName, refDes, PositionX, PositionY));
        }
    }

    public class SchematicView
    {
        /// <summary>The last extents set: top-left X, Y, bottom-right X, Y.</summary>
        public double[] Extents { get; private set; }

        public void SetExtents(double TopLeftX, double TopLeftY, double BottomRightX, double BottomRightY, object unit)
        {
            Extents = new[] { TopLeftX, TopLeftY, BottomRightX, BottomRightY };
        }
    }

    /// <summary>Parts or part types, by 1-based index or by name.</summary>
    public class PartCollection
    {
        private readonly List<Part> items;

        internal PartCollection(List<Part> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }

        public object this[object Index]
        {
            get
            {
                if (Index is string name)
                    return Dispatch.As("Component", items.FirstOrDefault(p => p.Name == name) ?? throw new ArgumentException("No part named " + name));
                return Dispatch.As("Component", items[Convert.ToInt32(Index) - 1]);
            }
        }
    }

    public class Part
    {
        /// <summary>The part's attributes in order, by 1-based index or by name; a missing name throws.</summary>
        public readonly List<KeyValuePair<string, string>> AttributeList = new List<KeyValuePair<string, string>>();

        internal Part(string name, string partType, double x, double y)
        {
            Name = name;
            PartType = partType;
            X = x;
            Y = y;
        }

        public string Name { get; }

        public string PartType { get; }

        public double X { get; }

        public double Y { get; }

        public string Footprint { get; private set; } = "";

        public object Attributes { get { return Dispatch.As("Attributes", new PartAttributes(AttributeList)); } }

        public string this[bool Flag1, bool Flag2]
        {
            set { Footprint = value; }
        }
    }

    public class PartAttributes
    {
        private readonly List<KeyValuePair<string, string>> items;

        internal PartAttributes(List<KeyValuePair<string, string>> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }

        public object this[object Index]
        {
            get
            {
                int index = Index is string name ? items.FindIndex(a => a.Key == name) : Convert.ToInt32(Index) - 1;
                if (index < 0)
                    throw new ArgumentException("No attribute named " + Index);
                return Dispatch.As("Attribute", new PartAttribute(items, index));
            }
        }

        public object Add(string Name, string Value)
        {
            items.Add(new KeyValuePair<string, string>(Name, Value));
            return this[items.Count];
        }

        public void Delete(string Name)
        {
            items.RemoveAt(items.FindIndex(a => a.Key == Name));
        }
    }

    public class PartAttribute
    {
        private readonly List<KeyValuePair<string, string>> items;
        private readonly int index;

        internal PartAttribute(List<KeyValuePair<string, string>> items, int index)
        {
            this.items = items;
            this.index = index;
        }

        public string Name { get { return items[index].Key; } }

        public string Value
        {
            get { return items[index].Value; }
            set { items[index] = new KeyValuePair<string, string>(Name, value); }
        }
    }
}
