namespace PowerLogic
{
    /// <summary>
    /// The PADS Logic automation objects that PlogCommandInterface.cs and PadsLogic_Deal use.
    /// The running editor hands these out; a caller without COM hands in its own implementation.
    /// </summary>
    public interface Application
    {
        Document ActiveDocument { get; }
    }

    public interface Document : IPowerLogicDoc
    {
    }

    public interface Sheet : IPowerLogicSheet
    {
    }

    public interface View : IPowerLogicView
    {
    }

    /// <summary>A collection of parts or part types: Index is 1-based or a name.</summary>
    public interface objects
    {
        int Count { get; }

        Component this[object Index] { get; }
    }

    public interface Component
    {
        string Name { get; }

        Attributes Attributes { get; }

        /// <summary>Sets the part's footprint (PCB decal); the two flags are passed on as given.</summary>
        string this[bool Flag1, bool Flag2] { set; }
    }

    /// <summary>A part's attributes: Index is 1-based or a name.</summary>
    public interface Attributes
    {
        int Count { get; }

        Attribute this[object Index] { get; }

        Attribute Add(string Name, string Value);

        void Delete(string Name);
    }

    public interface Attribute
    {
        string Name { get; }

        string Value { get; set; }
    }
}
