/*
 * Sorts the products in a reply's "data" array into lists twice, once by category and once by
 * product_type. The two switches run independently, so one product can land in one category list
 * and one type list. For example, category "smiles" with type "action" goes into both Smiles and
 * TypeAction. A value that matches no case leaves the product out of that grouping.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ProductListDTO : DTO
{
    public List<ServerProduct> Phrases;
    public List<ServerProduct> Metki;
    public List<ServerProduct> Izdevki;
    public List<ServerProduct> Podarki;
    public List<ServerProduct> Smiles;
    public List<ServerProduct> TypeDesk;
    public List<ServerProduct> TypeAction;
    public List<ServerProduct> TypeMedal;

    public ProductListDTO(string responce)
    {
        JSONNode node = JSONNode.Parse(responce);
        Parse(node);
    }

    public ProductListDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        // All eight lists are recreated on each Parse, so a second call replaces the earlier
        // results instead of appending to them.
        Phrases = new List<ServerProduct>();
        Metki = new List<ServerProduct>();
        Izdevki = new List<ServerProduct>();
        Podarki = new List<ServerProduct>();
        Smiles = new List<ServerProduct>();

        TypeDesk = new List<ServerProduct>();
        TypeAction = new List<ServerProduct>();
        TypeMedal = new List<ServerProduct>();

        _node = node;
        int len = node["data"].Count;

        for (int i = 0; i < len; ++i)
        {
            ServerProduct aProduct = new ServerProduct(node["data"][i]);

            switch (aProduct.category)
            {
                case "phrases":
                    Phrases.Add(aProduct);
                    break;
                case "metki":
                    Metki.Add(aProduct);
                    break;
                case "izdevki":
                    Izdevki.Add(aProduct);
                    break;
                case "podarki":
                    Podarki.Add(aProduct);
                    break;
                case "smiles":
                    Smiles.Add(aProduct);
                    break;
                // Categories other than the five named ones are not kept in any category list.
                default:
                    break;
            }
            switch (aProduct.product_type)
            {
                case "desk":
                    TypeDesk.Add(aProduct);
                    break;
                case "action":
                    TypeAction.Add(aProduct);
                    break;
                case "medal":
                    TypeMedal.Add(aProduct);
                    break;
                // Types other than desk, action and medal are left out of the type lists.
                default:
                    break;
            }
        }
    }
}
