// Stand-in for SharePoint's core.js and sp.js: only what WebPart.js calls, over the lists the page puts in SP.lists.
function ExecuteOrDelayUntilScriptLoaded(func) {
    if (document.readyState == 'complete') func();
    else window.addEventListener('load', func);
}

var SP = {
    CamlQuery: function () {
        this.set_viewXml = function (xml) { this.xml = xml; };
    },
    UI: {
        DialogResult: { OK: 1, cancel: 0 },
        ModalDialog: {
            showModalDialog: function (options) {
                var box = document.body.appendChild(document.createElement('div'));
                box.className = 'sp-dialog';
                box.innerHTML = '<h3></h3><p></p><button>OK</button><button>Cancel</button>';
                box.children[0].textContent = options.title;
                box.children[1].textContent = options.url;
                [SP.UI.DialogResult.OK, SP.UI.DialogResult.cancel].forEach(function (result, i) {
                    box.children[2 + i].onclick = function () {
                        box.remove();
                        options.dialogReturnValueCallback(result);
                    };
                });
            }
        }
    }
};

SP.ClientContext = {
    pending: [],
    get_current: function () { return this; },
    castTo: function (object) { return object; },
    load: function (object) { this.pending.push(object); },
    get_web: function () { return this; },
    get_lists: function () { return this; },
    getByTitle: function (title) {
        var data = SP.lists.filter(function (list) { return list.Title == title; })[0];
        return new List(data || { choices: {}, views: {}, items: [], error: "List '" + title + "' does not exist." });
    },
    // Fails on the first object that holds an error, else saves the updated items.
    executeQueryAsync: function (success, failure) {
        var pending = this.pending;
        this.pending = [];
        setTimeout(function () {
            var failed = pending.filter(function (object) { return object.error; })[0];
            if (failed) return failure(null, { get_message: function () { return failed.error; } });
            pending.forEach(function (object) { if (object.values) Object.assign(object.data, object.values); });
            success();
        });
    }
};

function List(data) {
    this.data = data;
    this.error = data.error;
}

List.prototype = {
    get_fields: function () { return this; },
    get_views: function () { return this; },
    getByInternalNameOrTitle: function (name) {
        var choices = this.data.choices[name];
        return choices ? { get_choices: function () { return choices; } } : { error: "Field '" + name + "' does not exist." };
    },
    getByTitle: function (title) {
        var query = this.data.views[title];
        return query ? { get_viewQuery: function () { return query; } } : { error: "View '" + title + "' does not exist." };
    },
    form: function (page) { return '/Lists/' + this.data.Title + '/' + page + '.aspx'; },
    get_defaultDisplayFormUrl: function () { return this.form('DispForm'); },
    get_defaultEditFormUrl: function () { return this.form('EditForm'); },
    get_defaultNewFormUrl: function () { return this.form('NewForm'); },
    getItems: function (query) {
        var where = query.xml && new DOMParser().parseFromString(query.xml, 'text/xml').querySelector('Where');
        var items = this.data.items.filter(function (item) { return !where || matches(where, item); });
        return { get_data: function () { return items.map(function (item) { return new Item(item); }); } };
    }
};

// Whether a CamlQuery's Where node selects the item: Eq and Neq, joined by And and Or.
function matches(node, item) {
    var a = node.children[0], b = node.children[1];
    switch (node.tagName) {
        case 'Where': return matches(a, item);
        case 'And': return matches(a, item) && matches(b, item);
        case 'Or': return matches(a, item) || matches(b, item);
    }
    return (String(item[a.getAttribute('Name')]) == b.textContent) == (node.tagName == 'Eq');
}

function Item(data) {
    this.data = data;
    this.values = {};
}

Item.prototype = {
    get_id: function () { return this.data.ID; },
    get_item: function (field) { return this.data[field]; },
    set_item: function (field, value) { this.values[field] = value; },
    update: function () { SP.ClientContext.pending.push(this); }
};
