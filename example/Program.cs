using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging.Abstractions;
using Sellerix.Storage;
using Sellerix.Storage.Attributes;
using Sellerix.Storage.DataTypes;
using Sellerix.Storage.Interfaces;
using Sellerix.Storage.Items;
using Sellerix.Storage.Items.Grids;
using Sellerix.Storage.Memory;

// The application's side: its persistence and cache, one grid and its rows, saved at item version 1.
var persistence = new MemoryStoragePersistence();
var instance = new StorageInstance(persistence, new MemoryStorageInstanceCache(), NullLogger<StorageInstance>.Instance);
Storage.Init(instance, "EN");

var fruits = new FruitGrid();
fruits.Init((StorageKey)fruits.GridSK, new object[] { (byte)2 });
persistence.Save(fruits.GridSK, 1, fruits.GetBytes());

string[][] rows = { new[] { "EN:Apple RU:Яблоко", "120" }, new[] { "EN:Pear RU:Груша", "95" } };
for (byte i = 1; i <= rows.Length; i++)
{
    var key = fruits.GetInnerStorageKey(i);
    var row = new FruitRow();
    row.Init(key, rows[i - 1]);
    persistence.Save(key, 1, row.GetBytes());

    // The localized field keeps no text itself: each language's text is a LocalizedSI of its own.
    var names = new LocalizedDictionaryDataType().CustomParse(rows[i - 1][0]);
    var name = LocalizedSK.Create(key, Storage.Language, 0);
    var text = new LocalizedSI();
    text.Init(name, new object[] { names[Storage.Language].Trim() });
    persistence.Save(name, 1, text.GetBytes());
}

// Read back through the library.
Storage.Version = 1;
foreach (var row in Storage.GetGrid<FruitGrid>().Values)
    Console.WriteLine($"Storage.GetGrid: row {row.Key}: {row.Value.Name} ({Storage.Language}), {row.Value.Weight} g");

var gsi = new GsiInstance(instance, new GsiMappingService(), new Context());
Console.WriteLine($"GsiInstance: row 2: {gsi.GetValue<FruitGrid, byte, FruitRow>(2)}");

internal class FruitGrid : ByteStaticGSI<FruitRow>
{
    public override byte GridKey => 10;
}

internal class FruitRow : GridRowStorageItem
{
    // Declares the localized field; its text, in Storage.Language, is read through Name.
    [Data(Desc = "Name", Index = 0)]
    protected Dictionary<string, string> LocalizedName { get; }

    public string Name => Get<string>(0);

    [Data(Desc = "Weight", Index = 1)]
    public int Weight => Get<int>(1);
}

internal class Context : IStorageContext
{
    public int BranchId => 1;
    public int BranchVersion => 1;
    public string Language => "EN";
}
