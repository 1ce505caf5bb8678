// Stand-in for the POS front (the host program), not rebuilt: the terminal's catalogue, loaded from
// a JSON file, as the plain in-memory host serves it to the plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;

namespace Resto.Front.Api.Host;

public sealed class Catalogue
{
    public List<Product> Products { get; set; } = new();
    public List<ProductGroup> ProductGroups { get; set; } = new();
    public List<ProductSize> ProductSizes { get; set; } = new();
    public List<OrderType> OrderTypes { get; set; } = new();
    public List<PaymentType> PaymentTypes { get; set; } = new();
    public List<DiscountType> DiscountTypes { get; set; } = new();
    public List<DiscountCard> DiscountCards { get; set; } = new();
    public List<DonationType> DonationTypes { get; set; } = new();
    public List<Table> Tables { get; set; } = new();
    public List<Street> Streets { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<MarketingSource> MarketingSources { get; set; } = new();
    public List<PriceCategory> PriceCategories { get; set; } = new();
    public List<Client> Clients { get; set; } = new();

    public static Catalogue Load(string path) =>
        JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(path))
        ?? throw new InvalidDataException($"Empty catalogue: {path}");
}

public abstract class CatalogueEntry
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}

public sealed class Product : CatalogueEntry, IProduct
{
    public decimal Price { get; set; }
}

public sealed class ProductGroup : CatalogueEntry, IProductGroup
{
}

public sealed class ProductSize : CatalogueEntry, IProductSize
{
}

public sealed class OrderType : CatalogueEntry, IOrderType
{
    public OrderServiceTypes OrderServiceType { get; set; }
    public bool IsDefaultForServiceType { get; set; }
}

public sealed class PaymentType : CatalogueEntry, IPaymentType
{
}

public sealed class DiscountType : CatalogueEntry, IDiscountType
{
    public bool DiscountByFlexibleSum { get; set; }
    public bool CanApplySelectively { get; set; }
}

public sealed class DiscountCard : IDiscountCard
{
    public string CardNumber { get; set; }
}

/// <summary>A kind of tips; it suits the order types listed, or every order when none is.</summary>
public sealed class DonationType : CatalogueEntry, IDonationType
{
    public List<Guid> OrderTypeIds { get; set; } = new();
}

public sealed class Table : CatalogueEntry, ITable
{
}

public sealed class Street : CatalogueEntry, IStreet
{
}

public sealed class User : CatalogueEntry, IUser
{
    public string Pin { get; set; }
}

public sealed class MarketingSource : CatalogueEntry, IMarketingSource
{
}

public sealed class PriceCategory : CatalogueEntry, IPriceCategory
{
}

public class Client : CatalogueEntry, IClient
{
    public string Surname { get; set; }
    public string Comment { get; set; }
    public List<PhoneDto> Phones { get; set; } = new();
    public List<EmailDto> Emails { get; set; } = new();
    public DateTime? BirthDate { get; set; }
    public bool ReceivesOrderStatusNotifications { get; set; }
}

/// <summary>A client created in an edit session: its stub until submitted, then a client of the terminal.</summary>
public sealed class NewClient : Client, INewClientStub
{
}

public sealed class Credentials : ICredentials
{
    public Credentials(User user)
    {
        User = user;
    }

    /// <summary>The user signed in, or null for the terminal's own default credentials.</summary>
    public User User { get; }
}
