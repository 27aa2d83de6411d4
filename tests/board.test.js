const test = require('node:test');
const assert = require('node:assert');
const { execFileSync } = require('node:child_process');
const { JSDOM, VirtualConsole } = require('jsdom');

const wait = () => new Promise(resolve => setTimeout(resolve, 50));

// Writes the example's page for these settings and loads it in jsdom, scripts and all.
async function board(...settings) {
    const page = require('node:os').tmpdir() + '/sprello.html', logs = [];
    execFileSync('mono', [__dirname + '/../example/bin/Debug/net48/Example.exe', __dirname + '/../example/tasks.json', page, 'ListName=Tasks', 'CategoryField=Status', ...settings]);
    const virtualConsole = new VirtualConsole().on('log', message => logs.push(message));
    const { window } = await JSDOM.fromFile(page, { runScripts: 'dangerously', resources: 'usable', virtualConsole });
    await new Promise(resolve => window.onload = resolve);
    await wait();
    const $ = window.$, cards = () => $('h3, .sprello-card b').get().map(e => e.textContent).join();
    return { window, $, logs, cards };
}

test('columns and cards, by order field or in query order', async () => {
    const { $, cards } = await board('OrderField=Order', 'DetailField=Body');
    assert.strictEqual(cards(), 'Not Started,Open forms,In Progress,Drag cards,Build board,Completed,Write spec');
    assert.strictEqual($('.sprello-card p').first().text(), 'Dialogs');
    assert.match((await board()).cards(), /In Progress,Build board,Drag cards/);
});

test('view selects the items of its query', async () => {
    assert.match((await board('ViewName=Open')).cards(), /Open forms,In Progress,Build board,Drag cards,Completed$/);
});

test('a move saves the category and each card position', async () => {
    const { window, $ } = await board('OrderField=Order');
    const column = $('.sprello-cards').eq(1), card = $('.sprello-card:contains(Open forms)').prependTo(column);
    column.sortable('option', 'update').call(column[0], null, { item: card });
    await wait();
    assert.strictEqual(window.SP.lists[0].items.map(item => item.Status + item.Order).join(), 'Completed1,In Progress3,In Progress2,In Progress1');
});

test('card click and toolbar link open the forms; OK reloads the board', async () => {
    const nothing = (await board('OnCardClick=Nothing')).$;
    nothing('.sprello-card').click();
    assert.strictEqual(nothing('.sp-dialog').length, 0);
    const { window, $, cards } = await board('OnCardClick=Edit_Form', 'AllowAdding=true');
    $('.sprello-card:contains(Write spec)').click();
    assert.strictEqual($('.sp-dialog p').text(), '/Lists/Tasks/EditForm.aspx?ID=1');
    $('.sp-dialog button:contains(Cancel)').click();
    $('.sprello-toolbar a').click();
    assert.strictEqual($('.sp-dialog p').text(), '/Lists/Tasks/NewForm.aspx');
    window.SP.lists[0].items.push({ ID: 5, Title: 'Ship it', Status: 'Completed' });
    $('.sp-dialog button:contains(OK)').click();
    await wait();
    assert.match(cards(), /Completed,Write spec,Ship it/);
});

test('logging on and off', async () => {
    assert.deepStrictEqual((await board('LogToConsole=true')).logs, ['SPrello: loading Tasks', 'SPrello: 4 items']);
    assert.deepStrictEqual((await board()).logs, []);
});

test('an unknown list shows and logs the error', async () => {
    const { $, logs } = await board('ListName=Nope', 'LogToConsole=true');
    assert.strictEqual($('#board_sprello1').text(), "List 'Nope' does not exist.");
    assert.strictEqual(logs[1], "SPrello: failed: List 'Nope' does not exist.");
});
