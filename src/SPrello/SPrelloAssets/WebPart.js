// Client half of the web part: builds the board through SharePoint's client object model.
function SPrello(id, listName, viewName, categoryField, orderField, titleField, detailField, onCardClick, allowAdding, logToConsole) {
    this.listName = listName;
    this.viewName = viewName;
    this.categoryField = categoryField;
    this.orderField = orderField;
    this.titleField = titleField;
    this.detailField = detailField;
    this.onCardClick = onCardClick;
    this.logToConsole = logToConsole;
    this.board = $('#board_' + id).data('SPrello', this);
    this.Load();
}

SPrello.prototype.log = function (message) {
    if (this.logToConsole) console.log('SPrello: ' + message);
};

SPrello.prototype.fail = function () {
    var self = this;
    return function (sender, args) {
        self.log('failed: ' + args.get_message());
        self.board.text(args.get_message());
    };
};

// Loads the category's choices and the view's query, then the items that it selects.
SPrello.prototype.Load = function () {
    var self = this, context = this.context = SP.ClientContext.get_current();
    var list = this.list = context.get_web().get_lists().getByTitle(this.listName);
    var field = context.castTo(list.get_fields().getByInternalNameOrTitle(this.categoryField), SP.FieldChoice);
    var view = this.viewName && list.get_views().getByTitle(this.viewName);
    context.load(list, 'DefaultDisplayFormUrl', 'DefaultEditFormUrl', 'DefaultNewFormUrl');
    context.load(field);
    if (view) context.load(view);
    this.log('loading ' + this.listName);
    context.executeQueryAsync(function () {
        var query = new SP.CamlQuery();
        if (view) query.set_viewXml('<View><Query>' + view.get_viewQuery() + '</Query></View>');
        var items = list.getItems(query);
        context.load(items);
        context.executeQueryAsync(function () { self.build(field.get_choices(), items.get_data()); }, self.fail());
    }, this.fail());
};

// One column per choice, then per other value an item holds; one card per item.
SPrello.prototype.build = function (choices, items) {
    var self = this, board = this.board.empty(), columns = {};
    this.log(items.length + ' items');
    function column(value) {
        return columns[value] = columns[value] || $('<ul class="sprello-cards">').data('category', value)
            .appendTo($('<div class="sprello-column">').append($('<h3>').text(value)).appendTo(board));
    }
    choices.forEach(column);
    if (this.orderField) items.sort(function (a, b) { return a.get_item(self.orderField) - b.get_item(self.orderField); });
    items.forEach(function (item) {
        var card = $('<li class="sprello-card">').data('item', item).append($('<b>').text(item.get_item(self.titleField)));
        if (self.detailField) card.append($('<p>').text(item.get_item(self.detailField)));
        card.appendTo(column(item.get_item(self.categoryField))).click(function () {
            var form = { Display_Form: self.list.get_defaultDisplayFormUrl(), Edit_Form: self.list.get_defaultEditFormUrl() }[self.onCardClick];
            if (form) self.open(form + '?ID=' + item.get_id());
        });
    });
    var lists = board.find('.sprello-cards');
    lists.sortable({ connectWith: lists, update: function (event, ui) {
        if (ui.item.parent()[0] == this) self.save($(this), ui.item.data('item'));
    } });
};

// Saves the dropped item's category and, with OrderField, each card's position in its column.
SPrello.prototype.save = function (column, item) {
    var self = this, category = column.data('category');
    this.log('moved item ' + item.get_id() + ' to ' + category);
    item.set_item(this.categoryField, category);
    // The loop updates the moved card too.
    if (!this.orderField) item.update();
    else column.children().each(function (index) {
        var card = $(this).data('item');
        card.set_item(self.orderField, index + 1);
        card.update();
    });
    this.context.executeQueryAsync(function () { self.log('saved'); }, this.fail());
};

SPrello.prototype.open = function (url) {
    var self = this;
    this.log('opening ' + url);
    SP.UI.ModalDialog.showModalDialog({ title: this.listName, url: url, dialogReturnValueCallback: function (result) {
        if (result == SP.UI.DialogResult.OK) self.Load();
    } });
};

SPrello.prototype.AddNewCard = function () {
    this.open(this.list.get_defaultNewFormUrl());
};
