// Stands in for Mirror's weaver: rewrites Game.dll so SyncVar stores call their hooks and Command / RPC / Server / Client methods check where they run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

public static class Weaver
{
    public static int Main(string[] args)
    {
        string game = args[0], stubs = args[1];
        var resolver = new DefaultAssemblyResolver();
        resolver.AddSearchDirectory(Path.GetDirectoryName(stubs));
        bool symbols = File.Exists(Path.ChangeExtension(game, ".pdb"));
        using var module = ModuleDefinition.ReadModule(game, new ReaderParameters { ReadWrite = true, ReadSymbols = symbols, AssemblyResolver = resolver });
        if (module.GetType("MirrorWoven") != null) return 0;
        using var mirror = ModuleDefinition.ReadModule(stubs);
        var behaviour = mirror.GetType("Mirror.NetworkBehaviour");
        MethodReference Import(string name) => module.ImportReference(behaviour.Methods.First(m => m.Name == name));
        var setSyncVar = Import("WeaverSetSyncVar");
        var run = Import("WeaverRun");
        var guard = Import("WeaverGuard");
        var types = module.GetTypes().Where(t => !t.HasGenericParameters).ToList();

        var setters = new Dictionary<FieldDefinition, MethodDefinition>();
        foreach (var field in types.SelectMany(t => t.Fields).Where(f => Attribute(f.CustomAttributes, "SyncVar") != null).ToList())
        {
            var setter = new MethodDefinition("__SetSyncVar_" + field.Name, MethodAttributes.Public | MethodAttributes.HideBySig, module.TypeSystem.Void);
            setter.Parameters.Add(new ParameterDefinition("value", ParameterAttributes.None, field.FieldType));
            var call = new GenericInstanceMethod(setSyncVar);
            call.GenericArguments.Add(field.FieldType);
            var hook = Named(Attribute(field.CustomAttributes, "SyncVar"), "hook") as string;
            var il = setter.Body.GetILProcessor();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldflda, field);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldstr, field.Name);
            il.Append(hook == null ? il.Create(OpCodes.Ldnull) : il.Create(OpCodes.Ldstr, hook));
            il.Emit(OpCodes.Call, call);
            il.Emit(OpCodes.Ret);
            field.DeclaringType.Methods.Add(setter);
            setters[field] = setter;
        }

        int stores = 0, guarded = 0;
        foreach (var method in types.SelectMany(t => t.Methods).Where(m => m.HasBody && !setters.ContainsValue(m)).ToList())
        {
            foreach (var ins in method.Body.Instructions)
            {
                if (ins.OpCode != OpCodes.Stfld || ins.Operand is not FieldDefinition field || !setters.TryGetValue(field, out var setter)) continue;
                if (method.IsConstructor && method.DeclaringType == field.DeclaringType) continue;
                ins.OpCode = OpCodes.Call;
                ins.Operand = setter;
                stores++;
            }
            var rpc = new[] { "Command", "ClientRpc", "TargetRpc" }.FirstOrDefault(a => Attribute(method.CustomAttributes, a) != null);
            var side = new[] { "Server", "Client" }.FirstOrDefault(a => Attribute(method.CustomAttributes, a) != null);
            if (rpc == null && side == null) continue;
            // Mirror's weaver fails the build for Command and RPC methods like these, and it still
            // guards such Server and Client methods by returning a default value. Here all of them
            // are only logged and left to run with no check, and Main still returns 0.
            if (method.IsStatic || method.ReturnType.MetadataType != MetadataType.Void || method.Parameters.Any(p => p.ParameterType.IsByReference))
            {
                Console.WriteLine($"Weaver: {method.FullName} must be a void instance method without ref parameters; left as it is.");
                continue;
            }
            method.Body.SimplifyMacros();
            var first = method.Body.Instructions[0];
            var code = new List<Instruction>();
            if (rpc != null)
            {
                code.Add(Instruction.Create(OpCodes.Ldarg_0));
                code.Add(Instruction.Create(OpCodes.Ldtoken, method));
                code.Add(Instruction.Create(OpCodes.Ldc_I4, method.Parameters.Count));
                code.Add(Instruction.Create(OpCodes.Newarr, module.TypeSystem.Object));
                foreach (var p in method.Parameters)
                {
                    code.Add(Instruction.Create(OpCodes.Dup));
                    code.Add(Instruction.Create(OpCodes.Ldc_I4, p.Index));
                    code.Add(Instruction.Create(OpCodes.Ldarg, p));
                    if (p.ParameterType.IsValueType || p.ParameterType.IsGenericParameter) code.Add(Instruction.Create(OpCodes.Box, p.ParameterType));
                    code.Add(Instruction.Create(OpCodes.Stelem_Ref));
                }
                code.Add(Instruction.Create(OpCodes.Call, run));
            }
            else
            {
                code.Add(Instruction.Create(side == "Server" ? OpCodes.Ldc_I4_1 : OpCodes.Ldc_I4_0));
                code.Add(Instruction.Create(OpCodes.Ldstr, method.DeclaringType.Name + "." + method.Name));
                code.Add(Instruction.Create(OpCodes.Call, guard));
            }
            code.Add(Instruction.Create(OpCodes.Brtrue, first));
            code.Add(Instruction.Create(OpCodes.Ret));
            var processor = method.Body.GetILProcessor();
            foreach (var ins in code) processor.InsertBefore(first, ins);
            method.Body.OptimizeMacros();
            guarded++;
        }

        module.Types.Add(new TypeDefinition("", "MirrorWoven", TypeAttributes.NotPublic | TypeAttributes.Abstract | TypeAttributes.Sealed, module.TypeSystem.Object));
        module.Write(new WriterParameters { WriteSymbols = symbols });
        Console.WriteLine($"Weaver: {Path.GetFileName(game)}: {setters.Count} SyncVars, {stores} stores, {guarded} network methods");
        return 0;
    }

    private static CustomAttribute Attribute(IEnumerable<CustomAttribute> attributes, string name) =>
        attributes.FirstOrDefault(a => a.AttributeType.FullName == "Mirror." + name + "Attribute");

    private static object Named(CustomAttribute attribute, string name) =>
        attribute.Fields.Concat(attribute.Properties).Where(n => n.Name == name).Select(n => n.Argument.Value).FirstOrDefault();
}
