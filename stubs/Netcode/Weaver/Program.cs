// Stand-in for Netcode for GameObjects' code generation: puts at the top of each [ServerRpc]/[ClientRpc] method
//     if (NetworkBehaviour.__Rpc(this, <the method>, new object[] { arguments })) return;
// so the replacement decides whether the call runs here or is sent. Rewrites the assembly in place; a woven method is left as it is.
using System;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

/// <summary>
/// Opens the assembly named by the first argument for rewriting. Each instance method with a body,
/// marked ServerRpc or ClientRpc and not yet calling __Rpc, gets a prologue that boxes its
/// arguments into an object array. The method returns when __Rpc gives true, and otherwise jumps to
/// its original first instruction.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        var resolver = new DefaultAssemblyResolver();
        resolver.AddSearchDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(args[0])));
        using var module = ModuleDefinition.ReadModule(args[0], new ReaderParameters { ReadWrite = true, ReadSymbols = true, AssemblyResolver = resolver });
        TypeReference behaviour = module.GetTypeReferences().FirstOrDefault(t => t.FullName == "Unity.Netcode.NetworkBehaviour");
        if (behaviour == null) return 0;
        var rpc = new MethodReference("__Rpc", module.TypeSystem.Boolean, behaviour);
        rpc.Parameters.Add(new ParameterDefinition(behaviour));
        rpc.Parameters.Add(new ParameterDefinition(new TypeReference("System", "RuntimeMethodHandle", module, module.TypeSystem.CoreLibrary, true)));
        rpc.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

        int woven = 0;
        foreach (MethodDefinition method in module.GetTypes().SelectMany(t => t.Methods))
        {
            if (!method.HasBody || method.IsStatic || !method.CustomAttributes.Any(a =>
                a.AttributeType.FullName == "Unity.Netcode.ServerRpcAttribute" || a.AttributeType.FullName == "Unity.Netcode.ClientRpcAttribute")) continue;
            if (method.Body.Instructions.Any(i => i.OpCode == OpCodes.Call && i.Operand is MethodReference m && m.Name == "__Rpc")) continue;
            ILProcessor il = method.Body.GetILProcessor();
            Instruction first = method.Body.Instructions[0];
            il.InsertBefore(first, il.Create(OpCodes.Ldarg_0));
            il.InsertBefore(first, il.Create(OpCodes.Ldtoken, method));
            il.InsertBefore(first, il.Create(OpCodes.Ldc_I4, method.Parameters.Count));
            il.InsertBefore(first, il.Create(OpCodes.Newarr, module.TypeSystem.Object));
            foreach (ParameterDefinition p in method.Parameters)
            {
                il.InsertBefore(first, il.Create(OpCodes.Dup));
                il.InsertBefore(first, il.Create(OpCodes.Ldc_I4, p.Index));
                il.InsertBefore(first, il.Create(OpCodes.Ldarg, p));
                if (p.ParameterType.IsValueType || p.ParameterType.IsGenericParameter) il.InsertBefore(first, il.Create(OpCodes.Box, p.ParameterType));
                il.InsertBefore(first, il.Create(OpCodes.Stelem_Ref));
            }
            il.InsertBefore(first, il.Create(OpCodes.Call, rpc));
            il.InsertBefore(first, il.Create(OpCodes.Brfalse, first));
            il.InsertBefore(first, il.Create(OpCodes.Ret));
            woven++;
        }
        if (woven > 0) module.Write(new WriterParameters { WriteSymbols = true });
        Console.WriteLine($"Netcode weaver: {woven} RPC methods in {System.IO.Path.GetFileName(args[0])}");
        return 0;
    }
}
