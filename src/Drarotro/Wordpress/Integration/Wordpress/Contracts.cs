/*
 * Plain data contracts that the serializer maps to and from the shop's JSON: each field name is
 * the JSON key, each List class is a JSON array of its item type, and nested objects such as
 * dimensions or addresses get their own classes. Nullable fields let zero or false still be sent
 * while null stays out, whereas plain int fields with EmitDefaultValue off vanish at 0. Members
 * without EmitDefaultValue = false are always written, defaults included. No class has a
 * constructor, so every list and nested object starts as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// The shop's data as the WooCommerce legacy REST API (wc-api/v3) sends and reads it. Members left
// unset are not sent.
namespace Drarotro.Wordpress.Integration.Wordpress
{
    /// <summary>
    /// Filled from the single element of the errors array that Common.TrataErro cuts out of an
    /// error body; only message is read there.
    /// </summary>
    [DataContract]
    public class ErrorMessage
    {
        [DataMember(EmitDefaultValue = false)] public string code;
        [DataMember(EmitDefaultValue = false)] public string message;
    }

    [DataContract]
    public class Product
    {
        /// <summary>
        /// A plain int left at 0 is not written, so a product being created goes out with no id
        /// key.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int id;
        [DataMember(EmitDefaultValue = false)] public string title;
        [DataMember(EmitDefaultValue = false)] public string sku;
        /// <summary>
        /// Nullable, so null leaves the key out while a price of 0 is still sent as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public decimal? price;
        [DataMember(EmitDefaultValue = false)] public decimal? regular_price;
        [DataMember(EmitDefaultValue = false)] public decimal? sale_price;
        [DataMember(EmitDefaultValue = false)] public string description;
        [DataMember(EmitDefaultValue = false)] public string short_description;
        [DataMember(EmitDefaultValue = false)] public bool? enable_html_description;
        [DataMember(EmitDefaultValue = false)] public bool? enable_html_short_description;
        /// <summary>
        /// Nullable like the prices: false or 0 is sent, only null is left out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public bool? managing_stock;
        [DataMember(EmitDefaultValue = false)] public double? stock_quantity;
        [DataMember(EmitDefaultValue = false)] public bool? in_stock;
        [DataMember(EmitDefaultValue = false)] public string tax_status;
        [DataMember(EmitDefaultValue = false)] public string tax_class;
        [DataMember(EmitDefaultValue = false)] public List<object> categories;
        [DataMember(EmitDefaultValue = false)] public List<object> tags;
        /// <summary>
        /// Weight and the dimension sizes are text, so the caller formats the numbers.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public string weight;
        [DataMember(EmitDefaultValue = false)] public DimensionList dimensions;
        [DataMember(EmitDefaultValue = false)] public bool? @virtual;
        [DataMember(EmitDefaultValue = false)] public List<int> related_ids;
        [DataMember(EmitDefaultValue = false)] public List<int> upsell_ids;
        [DataMember(EmitDefaultValue = false)] public bool? downloadable;
        [DataMember(EmitDefaultValue = false)] public DownloadList downloads;
        [DataMember(EmitDefaultValue = false)] public ImageList images;
        [DataMember(EmitDefaultValue = false)] public string featured_src;
    }

    /// <summary>
    /// CollectionDataContract makes the class serialize as a bare array rather than an object with
    /// members; the other List classes work the same way.
    /// </summary>
    [CollectionDataContract]
    public class ProductList : List<Product> { }

    [DataContract]
    public class DimensionList
    {
        [DataMember(EmitDefaultValue = false)] public string length;
        [DataMember(EmitDefaultValue = false)] public string width;
        [DataMember(EmitDefaultValue = false)] public string height;
    }

    [DataContract]
    public class Download
    {
        [DataMember(EmitDefaultValue = false)] public string name;
        [DataMember(EmitDefaultValue = false)] public string file;
    }

    [CollectionDataContract]
    public class DownloadList : List<Download> { }

    [DataContract]
    public class Image
    {
        [DataMember(EmitDefaultValue = false)] public int? id;
        [DataMember(EmitDefaultValue = false)] public string src;
        [DataMember(EmitDefaultValue = false)] public string title;
        [DataMember(EmitDefaultValue = false)] public string alt;
        /// <summary>
        /// position is always written, so an image at position 0 still carries the key.
        /// </summary>
        [DataMember] public int position;
    }

    [CollectionDataContract]
    public class ImageList : List<Image> { }

    [DataContract]
    public class Product_Category
    {
        [DataMember(EmitDefaultValue = false)] public int id;
        [DataMember(EmitDefaultValue = false)] public string name;
        [DataMember(EmitDefaultValue = false)] public string slug;
        /// <summary>
        /// A parent of 0 is not written, so the key is absent rather than set to 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int parent;
        [DataMember(EmitDefaultValue = false)] public string description;
    }

    [CollectionDataContract]
    public class ProductCategoryList : List<Product_Category> { }

    [DataContract]
    public class Product_Tag
    {
        [DataMember(EmitDefaultValue = false)] public int id;
        [DataMember(EmitDefaultValue = false)] public string name;
        [DataMember(EmitDefaultValue = false)] public string slug;
        [DataMember(EmitDefaultValue = false)] public string description;
    }

    [CollectionDataContract]
    public class ProductTagList : List<Product_Tag> { }

    [DataContract]
    public class Tax
    {
        [DataMember(EmitDefaultValue = false)] public int id;
        [DataMember(EmitDefaultValue = false)] public string country;
        [DataMember(EmitDefaultValue = false)] public string rate;
        [DataMember(EmitDefaultValue = false)] public string name;
        /// <summary>
        /// shipping is always written, false included.
        /// </summary>
        [DataMember] public bool shipping;
        [DataMember(EmitDefaultValue = false)] public string @class;
    }

    [DataContract]
    public class Tax_Class
    {
        [DataMember(EmitDefaultValue = false)] public string slug;
        [DataMember(EmitDefaultValue = false)] public string name;
    }

    [CollectionDataContract]
    public class Tax_Class_List : List<Tax_Class> { }

    [DataContract]
    public class BillingAddress
    {
        [DataMember(EmitDefaultValue = false)] public string address_1;
        [DataMember(EmitDefaultValue = false)] public string address_2;
        [DataMember(EmitDefaultValue = false)] public string city;
        [DataMember(EmitDefaultValue = false)] public string postcode;
        [DataMember(EmitDefaultValue = false)] public string country;
        [DataMember(EmitDefaultValue = false)] public string phone;
    }

    [DataContract]
    public class ShippingAddress
    {
        [DataMember(EmitDefaultValue = false)] public string address_1;
        [DataMember(EmitDefaultValue = false)] public string address_2;
        [DataMember(EmitDefaultValue = false)] public string city;
        [DataMember(EmitDefaultValue = false)] public string postcode;
        [DataMember(EmitDefaultValue = false)] public string country;
    }

    [DataContract]
    public class Customer
    {
        [DataMember(EmitDefaultValue = false)] public int id;
        [DataMember(EmitDefaultValue = false)] public string email;
        [DataMember(EmitDefaultValue = false)] public string first_name;
        [DataMember(EmitDefaultValue = false)] public string username;
        [DataMember(EmitDefaultValue = false)] public string password;
        [DataMember(EmitDefaultValue = false)] public BillingAddress billing_address;
        [DataMember(EmitDefaultValue = false)] public ShippingAddress shipping_address;
    }

    /// <summary>
    /// The customer as an order carries it.
    /// </summary>
    [DataContract]
    public class OrderCustomer
    {
        [DataMember(EmitDefaultValue = false)] public string first_name;
        [DataMember(EmitDefaultValue = false)] public string last_name;
    }

    [DataContract]
    public class PaymentDetails
    {
        [DataMember(EmitDefaultValue = false)] public string method_title;
    }

    [DataContract]
    public class LineItem
    {
        [DataMember(EmitDefaultValue = false)] public string sku;
        /// <summary>
        /// Both are always written, 0 included; as decimals they carry fractional quantities and
        /// exact prices.
        /// </summary>
        [DataMember] public decimal quantity;
        [DataMember] public decimal price;
    }

    [DataContract]
    public class Order
    {
        [DataMember(EmitDefaultValue = false)] public int id;
        /// <summary>
        /// A customer_id of 0 is left out of the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int customer_id;
        [DataMember(EmitDefaultValue = false)] public OrderCustomer customer;
        [DataMember(EmitDefaultValue = false)] public BillingAddress billing_address;
        [DataMember(EmitDefaultValue = false)] public string note;
        [DataMember(EmitDefaultValue = false)] public List<LineItem> line_items;
        /// <summary>
        /// total_shipping is always written, so an order with no shipping cost sends 0.
        /// </summary>
        [DataMember] public decimal total_shipping;
        [DataMember(EmitDefaultValue = false)] public PaymentDetails payment_details;
    }

    [CollectionDataContract]
    public class OrderList : List<Order> { }
}
