/*
 * Holds one promotion entry. The two serializable classes have public fields named after the keys
 * of a content_list item. MoreGameListData copies an item into private fields, casts data_type to
 * enMoreGameDataType, and records whether the item came from the server. Its getters only read
 * these values. Its helpers class the material type, pick an image URL, detect a portrait movie
 * from the link text, and build a cache index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MoreGameListJSONAtom
{
    public int    index;
    public int    app_id;
    public int    material_id;
    public string material_type;
    public string material_category;
    public string material_link;
    public string link_text;
    public string link_url_aos;
    public string link_url_ios;
    public string thumbnail_url;
    public string icon_url;
    public int    data_type;
    public string image_name;
    public string movie_name;
}

[System.Serializable]
public class MoreGameListJSON
{
    /// <summary>
    /// Each item here is turned into one MoreGameListData by the code that reads the list.
    /// </summary>
    public List<MoreGameListJSONAtom> content_list;
}

public class MoreGameListData
{
    int    index;
    int    app_id;
    int    material_id;
    string material_type;
    string material_category;
    string material_link;
    string link_text;
    string link_url_aos;
    string link_url_ios;
    string thumbnail_url;
    string icon_url;
    enMoreGameDataType data_type;
    string image_name;
    string movie_name;

    bool isOnlineData;

    /// <summary>
    /// Copies every field from the item; onlineFlag is kept as IsOnlineData and changes the cache
    /// index.
    /// </summary>
    public MoreGameListData(MoreGameListJSONAtom jsonAtom, bool onlineFlag)
    {
        index = jsonAtom.index;
        app_id = jsonAtom.app_id;
        material_id = jsonAtom.material_id;
        material_type = jsonAtom.material_type;
        material_category = jsonAtom.material_category;
        material_link = jsonAtom.material_link;
        link_text = jsonAtom.link_text;
        link_url_aos = jsonAtom.link_url_aos;
        link_url_ios = jsonAtom.link_url_ios;
        thumbnail_url = jsonAtom.thumbnail_url;
        icon_url = jsonAtom.icon_url;
        // The cast does no range check, so an int with no matching enum member is still stored.
        data_type = (enMoreGameDataType)jsonAtom.data_type;
        image_name = jsonAtom.image_name;
        movie_name = jsonAtom.movie_name;

        isOnlineData = onlineFlag;
    }

    /// <summary>
    /// コンテンツのインデックス
    /// </summary>
    /// <returns>The index.</returns>
    public int GetIndex()
    {
        return index;
    }

    /// <summary>
    /// サービス割り当てID
    /// </summary>
    /// <returns>The app identifier.</returns>
    public int GetAppId()
    {
        return app_id;
    }

    /// <summary>
    /// マテリアル管理ID
    /// </summary>
    /// <returns>The material identifier.</returns>
    public int GetMaterialId()
    {
        return material_id;
    }

    /// <summary>
    /// マテリアルの種類
    /// </summary>
    /// <returns>The type of the material.</returns>
    public string GetMaterialType()
    {
        return material_type;
    }

    /// <summary>
    /// どの有料アプリ宣伝用のバナーかを指定
    /// </summary>
    /// <returns>The material category.</returns>
    public string GetMaterialCategory()
    {
        return material_category;
    }

    /// <summary>
    /// マテリアル取得用のURL
    /// </summary>
    /// <returns>The material link.</returns>
    public string GetMaterialLink()
    {
        return material_link;
    }

    /// <summary>
    /// 法人におけるAOSダウンロードリンク
    /// </summary>
    /// <returns>The link URL aos.</returns>
    public string GetLinkUrlAos()
    {
        return link_url_aos;
    }

    /// <summary>
    /// 法人におけるIOSダウンロードリンク
    /// </summary>
    /// <returns>The link URL ios.</returns>
    public string GetLinkUrlIos()
    {
        return link_url_ios;
    }

    /// <summary>
    /// ムービー再生のためのサムネイルの取得用URL
    /// </summary>
    /// <returns>The thumbnail URL.</returns>
    public string GetThumbnailUrl()
    {
        return thumbnail_url;
    }

    /// <summary>
    /// 法人アイコンの取得用URL
    /// </summary>
    /// <returns>The icon URL.</returns>
    public string GetIconUrl()
    {
        return icon_url;
    }

    /// <summary>
    /// コンテンツに必要なリソースの種類
    /// </summary>
    /// <returns>The data type.</returns>
    public enMoreGameDataType GetDataType()
    {
        return data_type;
    }

    /// <summary>
    /// リソース画像の名前
    /// </summary>
    /// <returns>The image name.</returns>
    public string GetImageName()
    {
        return image_name;
    }

    /// <summary>
    /// リソースムービーの名前
    /// </summary>
    /// <returns>The movie name.</returns>
    public string GetMovieName()
    {
        return movie_name;
    }

    /// <summary>
    /// リンク文字列
    /// </summary>
    /// <returns>The link text.</returns>
    public string GetLinkText()
    {
        return link_text;
    }

    /// <summary>
    /// サーバーからデータが取得できたかどうか
    /// </summary>
    public bool IsOnlineData()
    {
        return isOnlineData;
    }

    /// <summary>
    /// An exact, case-sensitive match on the material type string; IsMaterialTypeImage works the
    /// same way.
    /// </summary>
    public bool IsMaterialTypeMovie()
    {
        return material_type == "mov";
    }

    public bool IsMaterialTypeImage()
    {
        return material_type == "img";
    }

    /// <summary>
    /// Images return their material link and movies return their thumbnail URL. Any other type
    /// returns null.
    /// </summary>
    public string GetImageUrl()
    {
        if (IsMaterialTypeImage())
        {
            return GetMaterialLink();
        }
        if (IsMaterialTypeMovie())
        {
            return GetThumbnailUrl();
        }
        return null;
    }

    public bool CheckPortraitMovie()
    {
        // The link text is upper-cased before comparing, so "portrait" or "Portrait" also returns
        // true.
        if (GetLinkText().ToUpper().Equals("PORTRAIT"))
        {
            return true;
        }
        return false;
    }

    public int GetCacheIndex()
    {
        // For example, index 3 and app_id 42 online give (3*10000+42)*10+2 = 300422, or 300421
        // offline. The last digit separates the two sources. The middle part is unique per index
        // only while app_id stays below 10000.
        int offset = IsOnlineData() ? 2 : 1;
        return (index * 10000 + app_id) * 10 + offset;
    }
}
