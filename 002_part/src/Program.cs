/*
 * Builds a singly linked list of evolution stages, appends three of them in order, and prints each
 * one numbered from 1, followed by the total. EvolutionLine keeps Head and Count in step, because
 * each add creates exactly one node and increments Count once. AddLast walks from Head to the tail
 * on every call, so each append takes time linear in the list's length.
 */
using System;

class PokemonStage
{
    public string Name { get; set; }
    public string Type { get; set; }
    public int RequiredLevel { get; set; }

    public PokemonStage(string name, string type, int requiredLevel)
    {
        Name = name;
        Type = type;
        RequiredLevel = requiredLevel;
    }

    public void ShowInfo()
    {
        Console.WriteLine($"{Name} : {Type} : {RequiredLevel}");
    }

}

class EvolutionNode
{
    public PokemonStage Data;
    public EvolutionNode Next;

    public EvolutionNode(PokemonStage data)
    {
        Data = data;
        Next = null;
    }
}

class EvolutionLine
{
    public EvolutionNode Head;
    /// <summary>
    /// Only AddFirst and AddLast update this, so writing to Head or Next directly would leave it
    /// out of step with the chain.
    /// </summary>
    public int Count;

    public void AddFirst(PokemonStage stage)
    {
        EvolutionNode newNode = new EvolutionNode(stage);
        // The new node links to the old Head before Head moves, so the existing chain stays
        // attached.
        newNode.Next = Head;
        Head = newNode;
        Count++;
    }

    public void AddLast(PokemonStage stage)
    {
        EvolutionNode newNode = new EvolutionNode(stage);

        if (Head == null)
        {
            Head = newNode;
        }
        else
        {
            EvolutionNode current = Head;
            while (current.Next != null)
            {
                current = current.Next;
            }

            current.Next = newNode;
        }

        Count++;
    }

    public void PrintAll()
    {
        Console.WriteLine("=== ЭВОЛЮЦИОННАЯ ЛИНИЯ ===");
        
        EvolutionNode current = Head;
        int index = 1;
        
        while (current != null)
        {
            var info = current.Data;
            // A required level of 0 is printed as level 1, so the first stage below, added with 0,
            // shows "Ур. 1".
            int lvl = (info.RequiredLevel == 0) ? 1 :  info.RequiredLevel;
            
            Console.WriteLine($"{index}. {info.Name} (Ур. {lvl}, {info.Type})");
            
            current = current.Next;
            index++;
        }
        
        Console.WriteLine();
        Console.WriteLine($"Всего этапов: {Count}");
    }
}


class Program
{
    static void Main(string[] args)
    {
        EvolutionLine charmanderChain = new EvolutionLine();
        
        // The list prints in insertion order, not sorted by RequiredLevel, so stages are added
        // lowest level first.
        charmanderChain.AddLast(new PokemonStage("Чармандер", "огненный", 0));
        
        charmanderChain.AddLast(new PokemonStage("Чармелеон", "огненный", 16));
        
        charmanderChain.AddLast(new PokemonStage("Чаризард", "огненный/летающий", 36));
        
        charmanderChain.PrintAll();
    }
}
