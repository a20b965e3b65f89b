/*
 * Builds a product list in the UI from the JSON text in data. create removes earlier rows and
 * clears five parallel lists, read_data fills those lists from data.product, and the create_ball
 * coroutine instantiates one prefab per product under Content_Place. Rows appear one at a time,
 * 0.2 s after the start and 0.3 s apart, in unscaled time. The lists stay index-aligned because
 * each product adds one entry to every list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class G_Ball : MonoBehaviour
{

    //---------public

    public GameObject Prefab_product;
    public GameObject Content_Place;
    public Sprite[] Type_Image;
    [TextArea(0, 1000)]
    public string data;
    public List<string> product_id = new List<string>();
    public List<string> product_name = new List<string>();
    public List<string> product_price = new List<string>();
    public List<string> product_image = new List<string>();
    public List<string> product_price_type = new List<string>();

    //---------
    JSONNode jd_Init;
    encode_data Beta = new encode_data();

    public void create()
    {
        // Stopping a build that is still running keeps it from reading the lists after they are
        // cleared and refilled.
        StopAllCoroutines();
        product_id.Clear();
        product_name.Clear();
        product_price.Clear();
        product_image.Clear();
        product_price_type.Clear();
        //delete preve

        foreach (Transform child in Content_Place.transform) GameObject.Destroy(child.gameObject);




        read_data();




    }//public void create

    public void read_data()
    {

        jd_Init = JSON.Parse(data);
        for (int i = 0; i < jd_Init["data"]["product"].Count; i++)
        {
            product_id.Add(jd_Init["data"]["product"][i]["id"].Value);
            product_name.Add(jd_Init["data"]["product"][i]["name"].Value);
            product_price.Add(jd_Init["data"]["product"][i]["price"].Value);
            product_image.Add(jd_Init["data"]["product"][i]["image"].Value);
            product_price_type.Add(jd_Init["data"]["product"][i]["price_type_name"].Value);

        }


        StartCoroutine(create_ball());

    }//public void read_data

    IEnumerator create_ball()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        int Product_number = product_id.Count;
        for (int i = 0; i < Product_number; i++)
        {
            // Parenting with worldPositionStays false keeps the prefab's local layout under the
            // content container.
            GameObject Product = Instantiate(Prefab_product, Content_Place.transform.position, Quaternion.identity);
            Product.transform.SetParent(Content_Place.transform, false);


            //name
            Product.transform.Find("Name").GetComponent<Text>().text = product_name[i];
            //price

            Product.transform.Find("Purchase/Price").GetComponent<Text>().text = Beta.decode(Convert.ToInt32(product_price[i])).ToString();

            //var
            string Type_Var = product_price_type[i];
            // gem and coin pick Type_Image[0] and Type_Image[1] and set the matching label; any
            // other price type leaves the prefab's default icon and text.
            switch (Type_Var)
            {
                case "gem":
                    Product.transform.Find("Purchase/Type").GetComponent<Image>().sprite = Type_Image[0];
                    Product.transform.Find("Purchase/T_text").GetComponent<Text>().text = "gem";
                    break;
                case "coin":
                    Product.transform.Find("Purchase/Type").GetComponent<Image>().sprite = Type_Image[1];
                    Product.transform.Find("Purchase/T_text").GetComponent<Text>().text = "coin";
                    break;
            }
            // Each row is followed by a 0.3 s wait, so 10 products take about 3.2 s including the
            // first delay.
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }



}
